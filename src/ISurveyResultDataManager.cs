/*
 * Disposable contract with webGetSurveyResult, getSurveyPoints and setFakeInfo, which takes a
 * string.
 */
using System;

public interface ISurveyResultDataManager : IDisposable
{
    SurveyPoints getSurveyPoints();
    void setFakeInfo(string s);
    void webGetSurveyResult();
}
