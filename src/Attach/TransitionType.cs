namespace Attach
{
    /// <summary>
    /// The transitions TransitionHelper plays. A value X needs the storyboards "XIn" and "XOut" as
    /// resources reachable from the element (InfoWindow holds FadeIn/FadeOut). The values start at
    /// 1 so that setting one differs from the property's default and the change callback runs.
    /// </summary>
    public enum TransitionType
    {
        Fade = 1
    }
}
