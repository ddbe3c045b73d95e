/*
 * Like IIndividualModelManagerNew without playScaleAnimation: setGender, model loading and the
 * root GameObject.
 */
using UnityEngine;

public interface IRealHumanModelLoadManager
{
    GameObject getRootNodeObject();
    void loadIndvidualModelFromAB();
    void setGender(Gender gen);
}
