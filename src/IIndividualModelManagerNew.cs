/*
 * Contract with setGender, loadIndvidualModelFromAB, playScaleAnimation and getRootNodeObject,
 * which returns a GameObject.
 */
using UnityEngine;

public interface IIndividualModelManagerNew
{
    GameObject getRootNodeObject();
    void loadIndvidualModelFromAB();
    void playScaleAnimation();
    void setGender(Gender gen);
}
