/*
 * Declares the Loxodon message types that signal DGuide loading stages and UI display requests;
 * each one carries its sender, and two carry extra fields for the receiver.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// DGuide加载完毕后的消息
/// </summary>
public class DGuideABCompleteMessage:Loxodon.Framework.Messaging.MessageBase
{
    public DGuideABCompleteMessage(object sender):base(sender)
    {
    }
}

/// <summary>
/// DGuide中引导列表加载后UI显示的消息
/// </summary>
class DGuideMainLevelUIShowMessage:Loxodon.Framework.Messaging.MessageBase
{
    /// <summary>
    /// The constructor requires create and defaults show to true, so these initial values are
    /// always overwritten.
    /// </summary>
    public bool Create = true;
    public bool Show = true;   
    public DGuideMainLevelUIShowMessage(object sender, bool create, bool show = true):base(sender)
    {
        this.Create = create;
        this.Show = show;                
    }
}

/// <summary>
/// DGuide中模型都加载完毕的消息
/// </summary>
public class DGuideModelLoadCompleteMessage:Loxodon.Framework.Messaging.MessageBase
{
    public DGuideModelLoadCompleteMessage(object sender):base(sender)
    {
    }
}

/// <summary>
/// DGuide中选定身体某个部位后的消息
/// </summary>
public class DGuideScendLevelUIShowMessage: Loxodon.Framework.Messaging.MessageBase
{
    /// <summary>
    /// Carries the hit that selected the body part together with the UI level to show.
    /// </summary>
    public ModelHitSuccessMessage mHitMessage;
    public DGuideUILevel UILevel;
    public DGuideScendLevelUIShowMessage(object sender, ModelHitSuccessMessage message, DGuideUILevel uiLevel) : base(sender)
    {
        this.mHitMessage = message;
        this.UILevel = uiLevel;
    }
}
