// Stand-in for the radar chart UI component that RoleInfo holds a field of: a plain graphic, never
// drawn or filled by the game's code.
using UnityEngine.UI;

public class RadarChart : MaskableGraphic
{
}
