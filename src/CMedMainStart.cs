/*
 * Bootstraps the scene: Awake registers the services in a new context, and Start resolves each one
 * and calls its init in a fixed order. Start then opens the progress dialog and requests the
 * scene's atlas data.
 */
using UnityEngine;

using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;

public class CMedMainStart : MonoBehaviour
{
	/// <summary>
	/// Created in Awake and used by Start and runMainRoutine to reach the registered services.
	/// </summary>
	Context context;

    void Awake ()
    {
		//初始化Context
		context = new Context();
		//将Context添加到Container，建立Context与容器的映射关系。
		FindObjectOfType<PediaContextManager>().AddContext(context);

		//获取服务容器
		IServiceRegistry container = context.GetContainer ();
		//将各个服务注册到服务容器
		container.Register<IModelController> (new ModelControllerZhongYi ());
		container.Register<IAtlasDataManager>(MonoServiceCreator.create<AtlasDataManager>(null, gameObject.transform));
		container.Register<IFileDownloadManager>(MonoServiceCreator.create<FileDownloadManager>(null, gameObject.transform));
		container.Register<IModelOperation>(MonoServiceCreator.create<ModelOperation>(null, gameObject.transform));
		container.Register<IMobileDevoptAPI>(MonoServiceCreator.create<MobileDevlopAPIZhongYi>(null, gameObject.transform));
		//注册AB包加载器
		container.Register<IAssetBundleManager>(MonoServiceCreator.create<AssetBundleManager>(null, gameObject.transform));

		//注册相机发送的通知的服务器
		container.Register<ICameraMessageManager> (new CameraMessageManager ());
    }
	// Use this for initialization
	void Start ()
	{
		// Awake has registered every service before this Start resolves them.
		IServiceLocator locator = context.GetContainer();
		locator.Resolve<IAtlasDataManager>().init();
		locator.Resolve<IFileDownloadManager>().init();
		locator.Resolve<IAssetBundleManager>().init();
		locator.Resolve<IModelController>().init();
		locator.Resolve<IModelOperation>().init();
		locator.Resolve<IMobileDevoptAPI>().init();

		locator.Resolve<ICameraMessageManager>().init();

		runMainRoutine();
	}

	void runMainRoutine()
	{
		// 内部方法,弹出进度虚拟框
		PediaLoadProgress.openProgress();

		//获取json到本地
		ToPrimaryAPI.WriteJsonZhongYi(AcuPointDataTools.AcuPointDataPath);

        //发出请求加载名词库数据
        //获取容器
        IServiceContainer container = context.GetContainer();
		// The atlas names and version come from the scene's SceneLoader_Pedia, and these are the
		// same names that AdditiveAtlasLoader.init marks as already loaded.
		SceneLoader_Pedia sceneloader = 
			FindObjectOfType<SceneLoader_Pedia>();
		string[] names = sceneloader.PediaAtlasNames;
		string version = sceneloader.PediaVersion;
        container.Resolve<IAtlasDataManager>().loadAtlasData(names,version);
	}
}
