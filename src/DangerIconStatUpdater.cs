/*
 * Drives the danger-icon visuals of the loaded high-sugar model from a single glucose value. The
 * constructor looks up the model root and its particle system, so the model must already be in the
 * scene when it runs. The first setIconStat call then caches fourteen icon and title materials.
 * Each call zeroes the "_EffectsSpeed" float on every material, lights the pairs that belong to
 * the value's range, and scales the particle emission rate with the value.
 */
using UnityEngine;

public class DangerIconStatUpdater
{
    /// <summary>
    /// Null until findAllGameObject runs, and its null check stands for all fourteen materials
    /// being cached.
    /// </summary>
    private Material xueguan;
    private Material touyun;
    private Material xinji;
    private Material shenjing;
    private Material shen;
    private Material jiao;
    private Material yanjing;

    //病症文字
    private Material xueguan_t;
    private Material touyun_t;
    private Material xinji_t;
    private Material shenjing_t;
    private Material shen_t;
    private Material jiao_t;
    private Material yanjing_t;

    private GameObject root;
    /// <summary>
    /// Every icon state is expressed only through this shader float, which is set to 0, 0.3 or 1.
    /// </summary>
    private string matParamKey = "_EffectsSpeed";
    private ParticleSystem particle;

    public DangerIconStatUpdater()
    {
        root = GameObject.Find("modelroot_HighSuger");
        // The root and its "BlooSugar" child must exist at construction, or these lookups throw.
        // The particle cap is raised once here, and updateParticleCnt later changes only the
        // emission rate.
        particle = SearchObject.FindChild(root.transform, "BlooSugar").GetComponent<ParticleSystem>();
        var main = particle.main;
        main.maxParticles = 1000;
    }

    private void findAllGameObject()
    {
        // The lookup runs only once, because after the first call xueguan is set and later calls
        // return at once.
        if (xueguan != null)
        {
            return;
        }
        // Each named child must exist under the root with a MeshRenderer. These are the same names
        // RingIconPointEventHandler switches on.
        xueguan = SearchObject.FindChild(root.transform, "dongMaiYingHua").GetComponent<MeshRenderer>().material;
        touyun = SearchObject.FindChild(root.transform, "touYun").GetComponent<MeshRenderer>().material;
        xinji = SearchObject.FindChild(root.transform, "xinJi").GetComponent<MeshRenderer>().material;
        shenjing = SearchObject.FindChild(root.transform, "shenJingBingBian").GetComponent<MeshRenderer>().material;
        shen = SearchObject.FindChild(root.transform, "tangNiaoBingShenBing").GetComponent<MeshRenderer>().material;
        jiao = SearchObject.FindChild(root.transform, "tangNiaoBingZu").GetComponent<MeshRenderer>().material;
        yanjing = SearchObject.FindChild(root.transform, "shiWangMoBingBian").GetComponent<MeshRenderer>().material;

        xueguan_t = SearchObject.FindChild(root.transform, "dongMaiYingHua_title").GetComponent<MeshRenderer>().material;
        touyun_t = SearchObject.FindChild(root.transform, "touYun_title").GetComponent<MeshRenderer>().material;
        xinji_t = SearchObject.FindChild(root.transform, "xinJi_title").GetComponent<MeshRenderer>().material;
        shenjing_t = SearchObject.FindChild(root.transform, "shenJingBingBian_title").GetComponent<MeshRenderer>().material;
        shen_t = SearchObject.FindChild(root.transform, "tangNiaoBingShenBing_title").GetComponent<MeshRenderer>().material;
        jiao_t = SearchObject.FindChild(root.transform, "tangNiaoBingZu_title").GetComponent<MeshRenderer>().material;
        yanjing_t = SearchObject.FindChild(root.transform, "shiWangMoBingBian_title").GetComponent<MeshRenderer>().material;
    }
    private void clearAllStat()
    {
        // Resets all fourteen materials so each setIconStat call starts from zero. Without this,
        // moving from the lowest range to the next one would leave touyun and xinji lit.
        xueguan.SetFloat(matParamKey, 0);
        shenjing.SetFloat(matParamKey, 0);
        shen.SetFloat(matParamKey, 0);
        jiao.SetFloat(matParamKey, 0);
        yanjing.SetFloat(matParamKey, 0);
        touyun.SetFloat(matParamKey, 0);
        xinji.SetFloat(matParamKey, 0);

        xueguan_t.SetFloat(matParamKey, 0);
        shenjing_t.SetFloat(matParamKey, 0);
        shen_t.SetFloat(matParamKey, 0);
        jiao_t.SetFloat(matParamKey, 0);
        yanjing_t.SetFloat(matParamKey, 0);
        touyun_t.SetFloat(matParamKey, 0);
        xinji_t.SetFloat(matParamKey, 0);
    }

    public void setIconStat(float xuetangzhi)
    {
        findAllGameObject();
        clearAllStat();
        // Traced ranges: 3.0 sets touyun and xinji and their titles to 1; 5.0 sets nothing, so the
        // zeros from clearAllStat stand; 6.5 sets the other five pairs to 0.3; 8.0 sets those five
        // pairs to 1. A NaN fails every comparison and lands in the last branch.
        if (xuetangzhi <= 3.8f)
        {
            touyun.SetFloat(matParamKey, 1);
            xinji.SetFloat(matParamKey, 1);

            touyun_t.SetFloat(matParamKey, 1);
            xinji_t.SetFloat(matParamKey, 1);
        }
        else if (xuetangzhi > 3.8f && xuetangzhi <= 6.1f)
        { 

        }
        else if (xuetangzhi > 6.1f && xuetangzhi <= 6.9f)
        {
            xueguan.SetFloat(matParamKey, 0.3f);
            shenjing.SetFloat(matParamKey, 0.3f);
            shen.SetFloat(matParamKey, 0.3f);
            jiao.SetFloat(matParamKey, 0.3f);
            yanjing.SetFloat(matParamKey, 0.3f);

            xueguan_t.SetFloat(matParamKey, 0.3f);
            shenjing_t.SetFloat(matParamKey, 0.3f);
            shen_t.SetFloat(matParamKey, 0.3f);
            jiao_t.SetFloat(matParamKey, 0.3f);
            yanjing_t.SetFloat(matParamKey, 0.3f);
        }
        else
        {
            xueguan.SetFloat(matParamKey, 1);
            shenjing.SetFloat(matParamKey, 1);
            shen.SetFloat(matParamKey, 1);
            jiao.SetFloat(matParamKey, 1);
            yanjing.SetFloat(matParamKey, 1);

            xueguan_t.SetFloat(matParamKey, 1);
            shenjing_t.SetFloat(matParamKey, 1);
            shen_t.SetFloat(matParamKey, 1);
            jiao_t.SetFloat(matParamKey, 1);
            yanjing_t.SetFloat(matParamKey, 1);
        }

        // Runs for every range, including the one that lights no icons.
        updateParticleCnt(xuetangzhi);
    }

    private void updateParticleCnt(float xuetang)
    {
        // Maps 0–20 linearly onto 1–40 particles per second. For example, 10 gives
        // Lerp(1,40,0.5)=20.5, which truncates to 20. Lerp clamps its factor, so 30 gives 40 and a
        // negative value gives 1.
        int cnt = (int)Mathf.Clamp(Mathf.Lerp(1, 40, xuetang / 20.0f), 1, 40);
        var em = particle.emission;
        em.rateOverTime = cnt;
    }
}
