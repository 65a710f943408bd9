using UnityEngine;

public class PS4LensFlareDeactivator : MonoBehaviour
{
    private void Start()
    {
#if UNITY_PS4
        foreach (Component comp in this.GetComponentsInChildren<Component>(true))
        {
            if(comp is Renderer)
            {
                ((Renderer)comp).enabled = false;
            }
            else if(comp is Behaviour)
            {
                ((Behaviour)comp).enabled = false;
            }
        }
#endif
    }
}
