// Stand-in for the ad service, which can't be had here: showing an interstitial ad only logs it.
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public void showInterstial()
    {
        Debug.Log("interstitial ad shown");
    }
}
