/// <summary>
/// What a model operation changed, so it can be undone.
/// </summary>
public enum OperationType
{
    ChangeMTR,
    ChangeActive,
    Isolate,
}
