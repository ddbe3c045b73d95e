/*
 * Holds the body parameters that select a deform data set, together with the data version.
 * ToString and fromString turn them into a colon-separated string that DeformDataManager stores
 * between runs. Equals compares all eight fields, so any change in a measurement or in the version
 * counts as new parameters. The string field order is height, weight, age, gender, waist, version,
 * hip, bust.
 */
using System;

public class DeformDataParameter
{
    int _height;
    int _weight;
    int _age;
    int _gender;
    int _waist;
    int _bust;
    int _hip;
    int _ver;

    public int Height
    {
        get { return _height; }
        set { _height = value; }
    }

    public int Weight
    {
        get { return _weight; }
        set { _weight = value; }
    }

    public int Age
    {
        get { return _age; }
        set { _age = value; }
    }

    public int Waist
    {
        get { return _waist; }
        set { _waist = value; }
    }

    public int Hip
    {
        get { return _hip; }
        set { _hip = value; }
    }

    public int Bust
    {
        get { return _bust; }
        set { _bust = value; }
    }

    public int Gender
    {
        get { return _gender; }
        set { _gender = value; }
    }

    public int Ver
    {
        get { return _ver; }
        set { _ver = value; }
    }

    public override string ToString()
    {
        // The order differs from the field declarations: version sits in position 5, before hip
        // and bust. For example, height 170, weight 60, age 30, gender 1 and version 5 give
        // "170:60:30:1:0:5:0:0".
        return string.Format("{0}:{1}:{2}:{3}:{4}:{5}:{6}:{7}", _height, _weight, _age, _gender.ToString(), _waist,_ver,_hip,_bust);
    }

    public void fromString(string str)
    {
        // Reads the same order that ToString writes. At least six fields are needed, or indexing
        // past the array throws.
        string[] ss = str.Split(':');
        _height = ValueParser.parseInt(ss[0]);
        _weight = ValueParser.parseInt(ss[1]);
        _age = ValueParser.parseInt(ss[2]);
        _gender = ValueParser.parseInt(ss[3]);
        _waist = ValueParser.parseInt(ss[4]);
        _ver = ValueParser.parseInt(ss[5]);
        // Strings with only six fields leave hip and bust as they were, which is 0 on a new
        // instance. A seven-field string would index ss[7] and throw.
        if(ss.Length>6)
        {
            _hip = ValueParser.parseInt(ss[6]);
            _bust = ValueParser.parseInt(ss[7]);
        }
    }

    public override int GetHashCode()
    {
        // Combines the same eight fields that Equals compares, so equal parameters give equal
        // hashes.
        var hashCode = -1122993133;
        hashCode = hashCode * -1521134295 + _height.GetHashCode();
        hashCode = hashCode * -1521134295 + _weight.GetHashCode();
        hashCode = hashCode * -1521134295 + _age.GetHashCode();
        hashCode = hashCode * -1521134295 + _gender.GetHashCode();
        hashCode = hashCode * -1521134295 + _waist.GetHashCode();
        hashCode = hashCode * -1521134295 + _bust.GetHashCode();
        hashCode = hashCode * -1521134295 + _hip.GetHashCode();
        hashCode = hashCode * -1521134295 + _ver.GetHashCode();
        return hashCode;
    }

    public override bool Equals(object obj)
    {
        var parameter = obj as DeformDataParameter;
        // A null value or a value of another type gives false, so stored parameters never match
        // anything but a DeformDataParameter.
        return parameter != null &&
               Height == parameter.Height &&
               Weight == parameter.Weight &&
               Age == parameter.Age &&
               Waist == parameter.Waist &&
                Hip == parameter.Hip &&
                 Bust == parameter.Bust &&
               Gender == parameter.Gender &&
               Ver == parameter.Ver;
    }
}
