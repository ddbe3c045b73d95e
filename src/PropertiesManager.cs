/*
 * Reads server settings from a properties file under StreamingAssets and builds request URLs from
 * them. The first access to Instance loads the file once, and useOfficialServer then picks the
 * release or test base. Every URL getter joins that base, the API sub-path and an endpoint
 * sub-path by plain concatenation. Where the endpoint takes arguments, it appends a query string
 * formatted from a parameter template. The blood-pressure URL also reads a value from a scene
 * object at call time.
 */
using Loxodon.Framework.Configurations;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 此类被 网络请求和测试组装床使用，更加个性化的说明请查阅各自文本list
/// 未指明Section 的property文件 放在streamingAssetsPath 目录下
/// </summary>
public class PropertiesManager
{
    private static PropertiesManager m_instance;
    private string urlbase_test;
    private string urlbase_release;
    private string urlbase;

    private string suburl_api_base;

    private string suburl_atlas_detail;
    private string param_atlas_detail;
    private string param_medical_attribute;

    private string suburl_userinfo;
    private string suburl_user_family_info;

    private string suburl_issuepoint;
    private string suburl_ALI_issuepoint;

    private string suburl_deformdata_list;
    private string param_deformdata_list;
    private string suburl_download_deform_data;
    private string param_download_deform_data;

    private string suburl_individual_model;
    private string param_individual_model;

    private string suburl_survey_result;

    private string suburl_medical_bloodpress;
    private string suburl_medical_attribute;

    private bool b_useOfficialServer;
    private bool b_debugLog;

    /// <summary>
    /// Lazy singleton: loadConfigData runs once, on the first access, and the values stay fixed
    /// after that.
    /// </summary>
    public static PropertiesManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PropertiesManager();
                m_instance.loadConfigData();
            }
            return m_instance;
        }
    }

    private void loadConfigData()
    {
        // filename is set by its field initializer, which runs before the constructor, so it is
        // ready here even though it is declared further down.
        string content = FileRead.getStreamingAssetText(Path.Combine(Application.streamingAssetsPath, filename));
        MyLog.log.DebugFormat("配置文件内容：{0}", content);
        IConfiguration config = new PropertiesConfiguration(content);
        urlbase_test = config.GetString("szrt.base.test");
        urlbase_release = config.GetString("szrt.base.release");
        b_debugLog = config.GetBoolean("debugLog");
        b_useOfficialServer = config.GetBoolean("useOfficialServer");

        // Only the selected base is used by the getters; for example, useOfficialServer=false
        // makes every URL start with the szrt.base.test value.
        if (b_useOfficialServer)
        {
            urlbase = urlbase_release;
        }
        else
        {
            urlbase = urlbase_test;
        }

        // The keys read below are stored as they come; none of them is checked here, so a missing
        // key shows up only in the URLs built from it.
        suburl_api_base = config.GetString("suburl.api.base");

        suburl_atlas_detail = config.GetString("suburl.atlas.detail");
        param_atlas_detail = config.GetString("param.atlas.detail");

        suburl_issuepoint = config.GetString("suburl.issuepoint");
        suburl_ALI_issuepoint = config.GetString("suburl.ALI_issuepoint");

        suburl_userinfo = config.GetString("suburl.userinfo");
        suburl_user_family_info = config.GetString("suburl.user_family_info");


        suburl_deformdata_list = config.GetString("suburl.deformdata.list");
        param_deformdata_list = config.GetString("param.deformdata.list");
        suburl_download_deform_data = config.GetString("suburl.download.deform.data");
        param_download_deform_data = config.GetString("param.download.deform.data");


        suburl_individual_model = config.GetString("suburl.individual.model");
        param_individual_model = config.GetString("param.individual.model");

        suburl_survey_result = config.GetString("suburl.survey.result");

        suburl_medical_bloodpress = config.GetString("suburl.medical.bloodpress");
        param_medical_attribute = config.GetString("param.medical.attribute");
        suburl_medical_attribute = config.GetString("suburl.medical.attribute");
    }

    /// <summary>
    /// 获取互联网基地址，不单独使用
    /// </summary>
    /// <returns></returns>
    public string getApiBaseUrl()
    {
        // Concatenation inserts no separators, so the configured base and sub-paths must carry
        // their own slashes.
        return urlbase + suburl_api_base;
    }

    private string filename = "Config/CommonSettings.ini";

    /// <summary>
    /// Exposes the debugLog flag read from the same file; it plays no part in building URLs.
    /// </summary>
    public bool getWheatheLog()
    {
        return b_debugLog;
    }

    /// <summary>
    /// 获取百科详情地址
    /// </summary>
    /// <returns></returns>
    public string getAtlasDetailUrl()
    {
        return getApiBaseUrl() + suburl_atlas_detail;
    }
    /// <summary>
    /// 获取百科详情参数，传递wid
    /// </summary>
    /// <returns></returns>
    public string getAtlasDetailParam()
    {
        return param_atlas_detail;
    }
    

    /// <summary>
    /// 获取域名
    /// </summary>
    /// <returns></returns>
    public string getDomainUrl()
    {
        return urlbase;
    }

    /// <summary>
    /// 获取用户信息
    /// </summary>
    /// <returns></returns>
    public string getUserInfoUrl()
    {
        return getApiBaseUrl() + suburl_userinfo;
    }

    /// <summary>
    /// 获取所有成员信息
    /// </summary>
    /// <returns></returns>
    public string getUserFamilyInfoUrl()
    {
        return getApiBaseUrl() + suburl_user_family_info;
    }

    /// <summary>
    /// 形变包数据列表
    /// </summary>
    /// <returns></returns>
    public string getIndividualDeformDataListUrl()
    {
        return getApiBaseUrl() + suburl_deformdata_list;
    }

    public string getIndividualDeformDataListParam()
    {
        return param_deformdata_list;
    }

    /// <summary>
    /// 拿到下载形变包数据的地址
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="ver"></param>
    /// <returns></returns>
    public string getDownloadDeformDataUrl(string filename, int ver)
    {
        // param.download.deform.data is a string.Format template with {0} for the file name and
        // {1} for the version; a template "name={0}&v={1}" with ("a.bin", 3) gives
        // ...?name=a.bin&v=3. The values are inserted without URL encoding.
        return getApiBaseUrl() + suburl_download_deform_data + "?" + string.Format(param_download_deform_data, filename, ver);
    }

    /// <summary>
    /// 获取个人模型地址
    /// </summary>
    /// <returns></returns>
    public string getDownloadIndivualModelUrl(string code,string appversion,string plat)
    {
        // Same pattern with three placeholders, in order: {0} code, {1} app version, {2} platform.
        return getApiBaseUrl() + suburl_individual_model+ "?" + string.Format(param_individual_model, code, appversion,plat);
    }

    /// <summary>
    /// 获取接入点数据地址
    /// </summary>
    /// <returns></returns>
    public string getIssuePointUrl()
    {
        return getApiBaseUrl() + suburl_issuepoint;
    }

    /// <summary>
    /// 获取问卷结果提交地址
    /// </summary>
    /// <returns></returns>
    public string getSurveyResultUrl()
    {
        return getApiBaseUrl() + suburl_survey_result;
    }

    /// <summary>
    /// 获取健康档案血压数据地址
    /// </summary>
    /// <returns></returns>
    public string getMedicalBloodpress()
    {

        // manageId comes from the first active SceneLoader_DiseasePlayer found among loaded
        // objects, so that scene object must exist when this is called.
        return getApiBaseUrl() + suburl_medical_bloodpress + "?manageId=" + GameObject.FindObjectOfType<SceneLoader_DiseasePlayer>().manageId;
    }

    public string getMedicalAttributeByCode(string code)
    {
        // The code fills the {0} placeholder of the param.medical.attribute template.
        return getApiBaseUrl() + suburl_medical_attribute + "?" + string.Format(param_medical_attribute, code);
    }
}
