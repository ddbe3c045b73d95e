/// <summary>
/// The 14 system icons of the helix, in socket order; each is a field of SystemCameraDistance.
/// </summary>
public enum UI3DSystemType
{
    earv,
    lung,
    oral,
    kidney_,
    incretion,
    nerve,
    Reproduction_,
    stomach,
    heart,
    eye,
    wholeBody,
    other,
    healthHistory,
    generalStatus,
}
