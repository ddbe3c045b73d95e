/*
 * Contract with init, loadAtlasData by atlas codes and app version, and getAtlasInfoDatas.
 */
using System.Collections.Generic;

public interface IAtlasDataManager
{
    List<AtlasInfo> getAtlasInfoDatas();
    void init();
    void loadAtlasData(string[] atlascode, string appversion);
}
