/*
 * Holds the one AuthenData served from the global container; init creates an empty one only when
 * none is held, so it never overwrites data given through setAuthenData.
 */
using UnityEngine;

public class AuthenticateDataManager : IAuthenticateDataManager
{
    AuthenData _authData;
    public void Dispose()
    {
        _authData = null;
    }

    public AuthenData getAuthenData()
    {
        // Throws rather than returning null: before init or setAuthenData, after Dispose, or after
        // setAuthenData(null).
        if (_authData == null)
        {
            MyLog.log.Debug("用户认证信息还未给定");
            throw new System.Exception("用户认证信息还未给定");
        }
        return _authData;
    }

    public void init()
    {
        if (_authData == null)
        {
            _authData = new AuthenData();
        }
    }

    public void setAuthenData(AuthenData data)
    {
        _authData = data;
    }
}
