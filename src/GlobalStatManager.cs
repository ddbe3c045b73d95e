/*
 * Two public flags with defaults: first start true, previous gender NotGiven.
 */
using UnityEngine;

public class GlobalStatManager : MonoBehaviour
{
    public bool isFirstStart = true;
    public Gender prevGender = Gender.NotGiven;
}
