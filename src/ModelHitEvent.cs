/*
 * Defines the message types passed through the Loxodon messaging system between model picking,
 * filtering, search and camera code. Each class carries only what its constructor sets, read
 * through fields or get-only properties, and several carry nothing but the sender.
 * MoveCameraMessage has four constructors that each set a different subset of its fields, so a
 * receiver sees default values in every field its constructor left out.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Services;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置模型展示的属性信息的通知
/// </summary>
public class ModelHitSuccessMessage : MessageBase
{
    private Transform m_HitTarget;
    public ModelHitSuccessMessage(object sender, Transform target) : base(sender)
    {
        m_HitTarget = target;
    }

    public Transform HitTarget
    {
        get { return m_HitTarget; }
    }
}

/// <summary>
/// 模型双击事件的通知
/// </summary>
class ModelDoubleHitSuccessMessage : MessageBase
{
    /// <summary>
    /// Get-only auto-properties are set once in the constructor and cannot change after the message
    /// is sent.
    /// </summary>
    public float NewDistance { get; }

    public Vector3 Position { get; }

    public Quaternion Rotation { get; }
    public Transform HitTarget { get; }

    public ModelDoubleHitSuccessMessage(object sender, Vector3 _focusTargetPos, float _newDistance, Quaternion _rotation, Transform _hitTarget) : base(sender)
    {
        Position = _focusTargetPos;
        NewDistance = _newDistance;
        Rotation = _rotation;
        HitTarget = _hitTarget;
    }
}

/// <summary>
/// 模型点击失败的通知
/// </summary>
public class ModelHitFailedMessage : MessageBase
{
    public ModelHitFailedMessage(object sender) : base(sender)
    {
    }
}

/// <summary>
/// 模型按照系统和等级过滤筛选通知
/// </summary>
public class ModelShowBySystemLevelMessage : MessageBase
{
    /// <summary>
    /// The level is kept as text; NodeTools.selectModelBiggerSystemLevel, which takes the same pair
    /// of values, parses its level with int.Parse.
    /// </summary>
    public string m_system;
    public string m_level;

    public ModelShowBySystemLevelMessage(object sender, string system, string level) : base(sender)
    {
        m_system = system;
        m_level = level;
    }
}

/// <summary>
/// 模型按照部位过滤筛选的通知
/// </summary>
public class ModelShowByPartMessage : MessageBase
{
    /// <summary>
    /// Holds the same kind of value as the part field of MeshProperties, which
    /// NodeTools.selectModelByPart compares by exact string equality.
    /// </summary>
    public string m_part;

    public ModelShowByPartMessage(object sender, string part) : base(sender)
    {
        m_part = part;
    }
}

/// <summary>
/// 按照名称检索穴位的通知
/// </summary>
public class SearchAcupointByNameMessage : MessageBase
{
    /// <summary>
    /// Starts as an empty string, but the constructor always overwrites it, so it ends up null only
    /// when null is passed.
    /// </summary>
    public string m_acuname = "";
    public SearchAcupointByNameMessage(object sender, string aname) : base(sender)
    {
        m_acuname = aname;
    }
}

/// <summary>
/// 按照名称检索具体部位的通知
/// </summary>
class SearchConretePartMessage : MessageBase
{
    public string m_searchname = "";
    public SearchConretePartMessage(object sender, string sname) : base(sender)
    {
        m_searchname = sname;
    }
}

public class ModelStatResetMessage : MessageBase
{
    public ModelStatResetMessage(object sender) : base(sender)
    {
    }
}

public class ModelStatBackMessage : MessageBase
{
    public ModelStatBackMessage(object sender) : base(sender)
    {
    }
}

/// <summary>
/// 用于控制相机移动的通知
/// </summary>
public class MoveCameraMessage : MessageBase
{
    public float m_newDistance;
    public Vector3 m_focusPosition;
    public Quaternion m_rotation;
    public float m_Near;
    public float m_Far;
    public bool m_IsReset;
    /// <summary>
    /// Set only by the first constructor; the others leave it false.
    /// </summary>
    public bool m_InitCamera;//初始化相机

    public bool m_IsRotate;
    public bool m_IsScale;
    public bool m_IsMove;
    public bool m_IsVertic;

    /// <summary>
    /// No constructor sets these four values, so they stay 0 unless a sender assigns them after
    /// construction.
    /// </summary>
    public float VerticalX ;
    public float VerticalY ;
    public float HorizonX ;
    public float HorizonY ;

    /// <summary>
    /// 初始化相机
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="_focusTargetPos"></param>
    /// <param name="_newDistance"></param>
    /// <param name="_near"></param>
    /// <param name="_far"></param>
    /// <param name="_rotation"></param>
    /// <param name="isReset"></param>
    /// <param name="isInit"></param>
    public MoveCameraMessage(object sender, Vector3 _focusTargetPos, float _newDistance, float _near, float _far, Quaternion _rotation, bool isReset , bool isInit) : base(sender)
    {
        // Leaves FOV and the four motion flags at their defaults.
        m_focusPosition = _focusTargetPos;
        m_newDistance = _newDistance;
        m_rotation = _rotation;
        m_Near = _near;
        m_Far = _far;
        m_IsReset = isReset;
        m_InitCamera = isInit;
    }


    /// <summary>
    /// Set only by the focus constructor, where it defaults to 0; every other constructor leaves it
    /// at 0 as well.
    /// </summary>
    public float FOV;

    /// <summary>
    /// 点击模型聚焦相机
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="_focusTargetPos"></param>
    /// <param name="_newDistance"></param>
    /// <param name="_rotation"></param>
    /// <param name="isReset"></param>
    /// <param name="fov"></param>
    public MoveCameraMessage(object sender, Vector3 _focusTargetPos, float _newDistance, Quaternion _rotation, bool isReset = false, float fov = 0) : base(sender)
    {
        // The near and far planes and the init flag are not set here and stay 0 and false.
        m_focusPosition = _focusTargetPos;
        m_newDistance = _newDistance;
        m_rotation = _rotation;
        m_IsReset = isReset;
        FOV = fov;
    }


    public MoveCameraMessage(object sender, bool isReset) : base(sender)
    {
        // Only the reset flag is set; the rotation keeps the default all-zero quaternion, not
        // Quaternion.identity.
        m_IsReset = isReset;
    }

    public MoveCameraMessage(object sender, bool isReset,bool isRotate, bool isScale, bool isMove, bool isVertical) : base(sender)
    {
        // Sets only flags; position, distance and rotation keep their default values.
        m_IsReset = isReset;
        m_IsRotate = isRotate;
        m_IsScale = isScale;
        m_IsMove = isMove;
        m_IsVertic = isVertical;
    }
}

public class TransparentSelectModelMessage : MessageBase
{
    public TransparentSelectModelMessage(object sender) : base(sender)
    {
    }
}

public class IsolateSelectModelMessage : MessageBase
{
    /// <summary>
    /// Stays empty when the sender-only constructor is used.
    /// </summary>
    public string m_modelname = "";
    public IsolateSelectModelMessage(object sender) : base(sender)
    {
    }

    public IsolateSelectModelMessage(object sender, string modelname) : base(sender)
    {
        m_modelname = modelname;
    }
}

public class HideSelectModelMessage : MessageBase
{
    public HideSelectModelMessage(object sender) : base(sender)
    {
    }
}

public class AtlasDataReadCompleteMessage : MessageBase
{
    public AtlasDataReadCompleteMessage(object sender) : base(sender)
    {
    }
}

public class ToggleJingMaiShowMessage : MessageBase
{
    public ToggleJingMaiShowMessage(object sender) : base(sender)
    {
    }
}

public class WebRequestDataErrorMessage : MessageBase
{
    public WebRequestDataErrorMessage(object sender) : base(sender)
    {
    }
}

public class ABLoadCompleteMessage : MessageBase
{
    public ABLoadCompleteMessage(object sender) : base(sender)
    {
    }
}

public class ABDownloadCompleteMessage : MessageBase
{
    public ABDownloadCompleteMessage(object sender) : base(sender)
    {
    }
}
