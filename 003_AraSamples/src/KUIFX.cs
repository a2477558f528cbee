using UnityEngine;

public class KUIFx : MonoBehaviour
{
    public enum FreeType
    {
        Nothing,
        Destory,
        Disable,
    }

    public float fxDuration = 1f; //0 永不消失
    public float fxLoopDuration = -1f;
    public float fxLoopDurationRange;
    public AudioClip[] soundFxClips;
    public FreeType freeType = FreeType.Destory;
    public ParticleSystem particleFxPrefab;
    public GameObject[] fixedFxPrefabs;

    private float _destoryTimer;
    private float _fxLoopTimer;
    private AudioSource _audioSource;
    private ParticleSystem _particleFx;
    private int _soundFxIndex = -1;

    public int soundFxIndex
    { set { this._soundFxIndex = Mathf.Clamp(value, -1, this.soundFxClips.Length - 1); } }

    public float fxPlayDelay = 0f;

    private AudioClip soundFxClip
    {
        get
        {
            if (this._soundFxIndex < 0)
            {
                int length = this.soundFxClips.Length;
                return this.soundFxClips[(length > 1) ? Random.Range(0, length) : 0];
            }
            else
            {
                return this.soundFxClips[this._soundFxIndex];
            }
        }
    }

    void Despawn()
    {
        if (this.freeType == FreeType.Disable)
        {
            this.gameObject.SetActive(false);
        }
        else if (this.freeType == FreeType.Destory)
        {
            Destroy(this.gameObject);
        }
        else
        {
#if DEBUG
        Debug.LogWarning("wait to finish FreeFx: '" + this.name + "'!");
#endif
        }
    }

    private void PlayParticle()
    {
        if (this._particleFx)
        {
            this._particleFx.Play();
        }
    }

    private void PlaySound()
    {
        if (this.soundFxClips.Length > 0 && this._audioSource)
        {
            if (_audioSource.loop)
            {
                _audioSource.clip = soundFxClip;
                _audioSource.Play();
            }
            else
            {
                _audioSource.PlayOneShot(soundFxClip);
            }
        }
        else
        {
#if DEBUG
            Debug.LogWarning(this.name + ": missing audio source!");
#endif
        }
    }

    public ParticleSystem particle { get { return _particleFx; } }

    // MonoBehaviour interface
    void Start()
    {
        if (this.soundFxClips.Length > 0)
        {
            this._audioSource = this.GetComponent<AudioSource>();
        }
        if (this.particleFxPrefab)
        {
            this._particleFx = Instantiate(this.particleFxPrefab, this.transform);
            this._particleFx.name = this.particleFxPrefab.name;
            this._particleFx.transform.parent = this.transform;
            this._particleFx.transform.localPosition = this.particleFxPrefab.transform.localPosition;
            this._particleFx.transform.localRotation = this.particleFxPrefab.transform.localRotation;
            this._particleFx.transform.localScale = this.particleFxPrefab.transform.localScale;
            this._particleFx.gameObject.layer = this.gameObject.layer;
        }
        if (this.fixedFxPrefabs.Length > 0)
        {
            foreach (var prefab in this.fixedFxPrefabs)
            {
                Instantiate(prefab, this.transform);
            }
        }
    }

    void OnEnable()
    {
        this._destoryTimer = fxDuration;
        this._fxLoopTimer = fxPlayDelay;
        this._soundFxIndex = -1;
    }

    void Update()
    {
        if (this.fxDuration > 0)
        {
            this._destoryTimer -= Time.unscaledDeltaTime;
            if (this._destoryTimer < 0)
            {
                this.Despawn();
                return;
            }
        }

        if (this._fxLoopTimer >= 0f)
        {
            this._fxLoopTimer -= Time.unscaledDeltaTime;
            if (this._fxLoopTimer < 0f)
            {
                this._fxLoopTimer = this.fxLoopDuration > 0 ? this.fxLoopDuration + Random.Range(0, this.fxLoopDurationRange) : -1f;
                this.PlayParticle();
                this.PlaySound();
            }
        }
    }
}
