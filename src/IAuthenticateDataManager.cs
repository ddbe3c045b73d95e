using System;

/// <summary>
/// Holds the sign-in data the host app hands over (GetUTAndAgent, UpdateUnityInfo).
/// </summary>
public interface IAuthenticateDataManager : IDisposable
{
    void init();
    AuthenData getAuthenData();
    void setAuthenData(AuthenData data);
}
