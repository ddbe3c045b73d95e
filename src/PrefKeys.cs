/// <summary>
/// Holds the string keys for stored preference entries, grouped as deform-package data, individual
/// male and female model parameters, realistic-model and disease-guide preload caches, and three
/// single-model parameters. The fields are public static and not readonly, so any code can reassign
/// a key at run time.
/// </summary>
public  class PrefKeys
{
    public PrefKeys() { }
    /*形变包*/
    public static string DeformDataParams = "DeformDataParams";
    public static string DeformDataFileList = "DeformDataFileList";
    public static string DeformDataTotalSize = "DeformDataTotalSize";

    /*个人模型*/
    public static string IndividualModelMaleParam = "IndividualModelMaleParam";
    public static string IndividualModelFemaleParam = "IndividualModelFemaleParam";

    /*写实模型预加载缓存*/
    public static string RealHumanModelMaleParam = "RealHumanModelMaleParam";
    public static string RealHumanModelFemaleParam = "RealHumanModelFemaleParam";

    /*疾病引导男女模型预加载缓存*/
    public static string DeseaseGuideModelMaleParam = "DeseaseGuideModelMaleParam";
    public static string DeseaseGuideModelFemaleParam = "DeseaseGuideModelFemaleParam";

    //个人三轴+引导
    public static string DiseasePlayerModelParam = "DiseasePlayerModelParam";
    //个人三轴+时光机
    public static string TimeMachinePlayerModelParam = "TimeMachinePlayerModelParam";
        
    //个人三轴
    public static string HighSugerModelParam = "HighSugerModelParam";

}
