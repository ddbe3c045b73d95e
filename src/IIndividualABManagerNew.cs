/// <summary>
/// Contract whose getFullPath takes a Gender, with setGender and startLoadCommonAB.
/// </summary>
public interface IIndividualABManagerNew
{
    string getFullPath(Gender gen);
    void setGender(Gender gen);
    void startLoadCommonAB();
}
