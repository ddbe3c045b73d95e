/*
 * Disposable contract with webGetIssuePointData and setFakeInfo, exposing the data as an
 * IssuePointDataStructure and as a string-keyed ModelNodeBaseDisease dictionary.
 */
using System.Collections.Generic;
using System;

public interface IIssuePointDataManager : IDisposable
{
    IssuePointDataStructure getIssuePointDataStructure();
    Dictionary<string, ModelNodeBaseDisease> getModelBaseDiseaseDataDic();
    void setFakeInfo(string s);
    void webGetIssuePointData();
}
