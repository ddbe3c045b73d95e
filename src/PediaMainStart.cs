/*
 * Boots the pedia scene. Awake creates a Context, adds it to the scene's PediaContextManager and
 * registers each service: plain classes directly, MonoBehaviour ones through MonoServiceCreator
 * under this object. Start, which Unity runs after every Awake, resolves the services and calls
 * init on each. It then opens the progress view, hands the model-state initializer to the asset
 * bundle manager, and requests atlas data using the names and version set on SceneLoader_Pedia.
 */
using UnityEngine;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using Loxodon.Log;


/// <summary>
/// 这个类用来在游戏启动的时候，把所有的IService注册到IServiceContinnner中。
/// </summary>
public class PediaMainStart : MonoBehaviour
{
    private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    private Context context;
    private void Awake()
    {
        context = new Context();
        // A PediaContextManager must exist in the scene. Otherwise FindObjectOfType returns null
        // and this call throws.
        FindObjectOfType<PediaContextManager>().AddContext(context);

        IServiceRegistry registry = context.GetContainer();

        registry.Register<IModelController>(new ModelController());
        registry.Register<IAtlasDataManager>(MonoServiceCreator.create<AtlasDataManager>(null, this.gameObject.transform));
        registry.Register<IFileDownloadManager>(MonoServiceCreator.create<FileDownloadManager>(null, this.gameObject.transform));
        registry.Register<IModelOperation>(MonoServiceCreator.create<ModelOperation>(null, this.gameObject.transform));
        registry.Register<IMobileDevoptAPI>(MonoServiceCreator.create<MobileDevoptAPI>(null, this.gameObject.transform));
        registry.Register<IAssetBundleManager>(MonoServiceCreator.create<AssetBundleManager>(null, this.gameObject.transform));
        registry.Register<IAdditiveAtlasLoader>(MonoServiceCreator.create<AdditiveAtlasLoader>(null, this.gameObject.transform));
        registry.Register<ICameraMessageManager>(new CameraMessageManager());
    }

    void Start()
    {
        IServiceLocator locator = context.GetContainer();

        // The message subscribers, ModelController and CameraMessageManager, subscribe inside
        // init. Running all the init calls before runMainRoutine means they are listening before
        // atlas data is requested.
        locator.Resolve<IAtlasDataManager>().init();
        locator.Resolve<IAssetBundleManager>().init();
        locator.Resolve<IFileDownloadManager>().init();
        locator.Resolve<IModelController>().init();
        locator.Resolve<IModelOperation>().init();
        locator.Resolve<IMobileDevoptAPI>().init();
        locator.Resolve<ICameraMessageManager>().init();
        locator.Resolve<IAdditiveAtlasLoader>().init();

        runMainRoutine();
    }

    void runMainRoutine()
    {
        PediaLoadProgress.openProgress();

        ToPrimaryAPI.WriteJson(NodeTools.Instance.PediaDataPath);

        IServiceLocator locator = context.GetContainer();
        // The initializer is set before the load request below.
        locator.Resolve<IAssetBundleManager>().setInitModelStatAction(ModelStatInitializer.OnModelNeedInitStat);

        string[] abnames = FindObjectOfType<SceneLoader_Pedia>().PediaAtlasNames;
        string version = FindObjectOfType<SceneLoader_Pedia>().PediaVersion;

        locator.Resolve<IAtlasDataManager>().loadAtlasData(abnames, version);
    }
}
