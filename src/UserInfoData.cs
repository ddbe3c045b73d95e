/*
 * Defines a Gender enum and a plain user profile of name, avatar, body measurements and blood
 * pressure, each passing straight through to its field. Gender converts to and from integers
 * through SetIntGender, GetIntGender and getGenderFromInt. The family relation is a static value
 * shared by every instance, and FamilyInfoMap turns relation codes into labels.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public enum Gender
{
    Male,
    Female,
    NotGiven,
}
public class UserInfoData
{
    string _name;
    string _avatorUrl;
    int _height;
    float _weight;
    int _age;
    int _hip;
    int _waist;
    int _bust;
    /// <summary>
    /// Male until assigned, since Male is the first enum member, with value 0.
    /// </summary>
    Gender _gender;

    /// <summary>
    /// Static, so setting FamilyRelation changes it for all profiles; the default is the label that
    /// FamilyInfoMap gives code "-1" (self).
    /// </summary>
    static string _currentFamilyRelation = "本人";
    /// <summary>
    /// Codes: 1 parents, 2 spouse, 3 children, 4 elders, 0 other, -1 self.
    /// </summary>
    public static readonly Dictionary<string,string> FamilyInfoMap = new Dictionary<string, string>()
    {
        { "1","父母"},
        { "2","配偶"},
        { "3","子女"},
        { "4","长辈"},
        { "0","其他"},
        { "-1","本人"},
    };

    public string Name
    {
        get
        {
            return _name;
        }

        set
        {
            _name = value;
        }
    }

    public string AvatorUrl
    {
        get
        {
            return _avatorUrl;
        }

        set
        {
            _avatorUrl = value;
        }
    }

    public int Height
    {
        get
        {
            return _height;
        }

        set
        {
            _height = value;
        }
    }

    public float Weight
    {
        get
        {
            return _weight;
        }

        set
        {
            _weight = value;
        }
    }

    public int Age
    {
        get
        {
            return _age;
        }

        set
        {
            _age = value;
        }
    }

    public Gender Gender
    {
        get
        {
            return _gender;
        }

        set
        {
            _gender = value;
        }
    }

    public static string FamilyRelation {
        get => _currentFamilyRelation;
        set => _currentFamilyRelation = value;
    }

    public int hip
    {
        get
        {
            return _hip;
        }

        set
        {
            _hip = value;
        }
    }

    public int waist
    {
        get
        {
            return _waist;
        }

        set
        {
            _waist = value;
        }
    }

    public int bust
    {
        get
        {
            return _bust;
        }

        set
        {
            _bust = value;
        }
    }

    int _dbp;
    int _sbp;

    public int dbp
    {
        get
        {
            return _dbp;
        }

        set
        {
            _dbp = value;
        }
    }

    public int sbp
    {
        get
        {
            return _sbp;
        }

        set
        {
            _sbp = value;
        }
    }

    /// <summary>
    /// 0 maps to Male and every other value, e.g. 2 or -1, maps to Female; NotGiven is never
    /// produced.
    /// </summary>
    public void SetIntGender(int g)
    {
        _gender = (g == 0 ? Gender.Male : Gender.Female);
    }

    /// <summary>
    /// NotGiven returns 1 like Female, so SetIntGender(GetIntGender()) turns NotGiven into Female.
    /// </summary>
    public int GetIntGender()
    {
        if (_gender == Gender.Male)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    public static Gender getGenderFromInt(int g)
    {
        return (g == 0 ? Gender.Male : Gender.Female);
    }
}
