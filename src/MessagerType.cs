/// <summary>
/// The scene messengers kept apart from the default one.
/// </summary>
public enum MessagerType
{
    DGuide,
    GaoXueYa,
    GaoXueTang,
    TimeMachine,
}
