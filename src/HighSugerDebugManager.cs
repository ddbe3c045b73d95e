using UnityEngine;
using UnityEngine.UI;

//血糖调试
public class HighSugerDebugManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    private void InitDebugUI()
    {
    }

    private void OnBackBtnClick()
    {
    }
}
