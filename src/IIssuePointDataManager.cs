using System.Collections.Generic;
using System;

public interface IIssuePointDataManager : IDisposable
{
    IssuePointDataStructure getIssuePointDateStructure();
    Dictionary<string, ModelNodeBaseDisease> getModelBaseDiseaseDataDic();
    void setFakeInfo(string s);
    void webGetIssuePointData();
}
