/// <summary>
/// A UI element that animates itself in and out; onFinished runs when the animation ends.
/// </summary>
public interface IAnimatorUI
{
    void ShowAnim(System.Action onFinished);
    void HideAnim(System.Action onFinished);
}
