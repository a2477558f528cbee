/*
 * Progress handle that ZAssetBundle coroutines update; callers poll progress (0 to 1) and isDone.
 */
using System.Collections;

/// <summary>
/// 异步加载进度
/// </summary>
public class MyLoadAsync
{
    public float progress;
    public bool isDone;
    public IEnumerator task;

    public MyLoadAsync()
    {
    }

    public MyLoadAsync(bool isDone)
    {
        this.isDone = isDone;
    }
}
