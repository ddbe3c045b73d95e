using Loxodon.Framework.Messaging;

/// <summary>
/// The host's back button; type says which scene's back it is ("0" guide, "1" blood pressure, "2" pedia, "3" home).
/// </summary>
public class CommonBackBtnClickedMessage : MessageBase
{
    public string type;

    public CommonBackBtnClickedMessage(object sender, string type) : base(sender)
    {
        this.type = type;
    }
}
