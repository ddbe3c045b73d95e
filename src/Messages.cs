/*
 * Parameterless Loxodon message types that carry only their sender, published and subscribed to
 * signal the end of steps in the scene flow. In the code shown, MainSceneStarter publishes
 * IndividualABCompleteMessage and RealHumanABCompleteMessage itself when the user's gender is
 * unchanged, so receivers cannot tell those from a real load finishing.
 * ToggleShowIssuePointMessage is the only one with a payload.
 */
using Loxodon.Framework.Messaging;

public class ApplyDeformDataCompleteMessage : MessageBase
{
    public ApplyDeformDataCompleteMessage(object sender) : base(sender)
    {
    }
}

public class ApplyRealHumenDeformDataCompleteMessage : MessageBase
{
    public ApplyRealHumenDeformDataCompleteMessage(object sender) : base(sender)
    {
    }
}

public class DeformDataPrepareEndMessage : MessageBase
{
    public DeformDataPrepareEndMessage(object sender) : base(sender)
    {
    }
}

public class DoFocusBackBtnMessage : MessageBase
{
    public DoFocusBackBtnMessage(object sender) : base(sender)
    {
    }
}

/// <summary>
/// Published either by bundle loading or directly by MainSceneStarter when no reload is needed.
/// </summary>
public class IndividualABCompleteMessage : MessageBase
{
    public IndividualABCompleteMessage(object sender) : base(sender)
    {
    }
}

public class IndividualModelLoadCompleteMessage : MessageBase
{
    public IndividualModelLoadCompleteMessage(object sender) : base(sender)
    {
    }
}


public class IssuePointDataCalcEndMessage : MessageBase
{
    public IssuePointDataCalcEndMessage(object sender) : base(sender)
    {
    }
}


/// <summary>
/// Published alongside IndividualABCompleteMessage in the same two situations.
/// </summary>
public class RealHumanABCompleteMessage : MessageBase
{
    public RealHumanABCompleteMessage(object sender) : base(sender)
    {
    }
}

public class RealHumanModelLoadCompleteMessage : MessageBase
{
    public RealHumanModelLoadCompleteMessage(object sender) : base(sender)
    {
    }
}

public class SurveyResultGetEndMessage : MessageBase
{
    public SurveyResultGetEndMessage(object sender) : base(sender)
    {
    }
}

/// <summary>
/// isShow, set from the constructor, tells receivers whether to show or hide the issue points.
/// </summary>
public class ToggleShowIssuePointMessage : MessageBase
{
    public bool isShow = true;
    public ToggleShowIssuePointMessage(object sender, bool _isShow) : base(sender)
    {
        isShow = _isShow;
    }
}
