/// <summary>
/// Same shape as IIndividualABManagerNew: getFullPath by Gender, setGender and startLoadCommonAB.
/// </summary>
public interface IRealHumanABManager
{
    string getFullPath(Gender gen);
    void setGender(Gender gen);
    void startLoadCommonAB();
}
