/// <summary>
/// Body systems with models; the names are the SysModelDef.json keys.
/// </summary>
public enum AnatomySystemType
{
    earv,
    lung,
    oral,
    kidney_,
    incretion,
    ruXian,
    nerve,
    Reproduction_,
    stomach,
    heart,
    eye,
    wholeBody,
}
