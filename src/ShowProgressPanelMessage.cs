using Loxodon.Framework.Messaging;

/// <summary>
/// Opens (true) or closes (false) a scene's progress panel.
/// </summary>
public class ShowProgressPanelMessage : MessageBase
{
    public bool m_isOpen;

    public ShowProgressPanelMessage(object sender, bool isOpen) : base(sender)
    {
        m_isOpen = isOpen;
    }
}
