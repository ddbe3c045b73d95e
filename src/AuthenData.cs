/*
 * Plain holder for per-user request data: the UT, user agent and app version that the
 * three-argument constructor sets together, plus a token, ID card and family code that are set one
 * by one. Every property passes straight through to its field with no checks. FamilyCode starts as
 * an empty string, and every other field is null until assigned.
 */
using Loxodon.Framework.Prefs;
using UnityEngine;

public class AuthenData
{
    string _UT;
    string _UserAgent;
    string _AppVersion;
    string _token;
    string _idCard;
    string _familyCode = "";


    public AuthenData()
    {

    }

    /// <summary>
    /// Assigns through the properties, so Token, IDCard and FamilyCode keep their defaults.
    /// </summary>
    public AuthenData(string UT, string UserAgent, string AppVersion)
    {
        this.UT = UT;
        this.UserAgent = UserAgent;
        this.AppVersion = AppVersion;
    }
    public string UT
    {
        get
        {
            return _UT;
        }

        set
        {
            _UT = value;
        }
    }

    public string UserAgent
    {
        get
        {
            return _UserAgent;
        }

        set
        {
            _UserAgent = value;
        }
    }

    public string AppVersion
    {
        get
        {
            return _AppVersion;
        }

        set
        {
            _AppVersion = value;
        }
    }

    public string FamilyCode
    {
        get
        {
            return _familyCode;
        }

        set
        {
            _familyCode = value;
        }
    }

    public string Token
    {
        get
        {
            return _token;
        }

        set
        {
            _token = value;
        }
    }

    public string IDCard
    {
        get
        {
            return _idCard;
        }

        set
        {
            _idCard = value;
        }
    }
}
