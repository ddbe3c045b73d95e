using System;

/// <summary>
/// The user's profile, fetched from the web when the host has marked it for update.
/// </summary>
public interface IUserInfoDataManager : IDisposable
{
    void init();
    void startWebGetUserInfo(Action OnGetUserInfoComplete, Action OnUserNotNeedUpdateCall = null);
    UserInfoData getUserInfoData();
    int getInnerVer();
    void setInnerVer(int v);
    void setUserInfoNeedUpdate();
}
