/*
 * A message that carries a blood sugar reading along with its sender.
 */
using Loxodon.Framework.Messaging;

/// <summary>
/// 血糖获取完成消息
/// </summary>
public class BloodSugerGetEndMessage: MessageBase
{
    public float bloodSuger;
    public BloodSugerGetEndMessage(object sender,float _currValue) : base(sender)
    {
        bloodSuger = _currValue;
    }
}
