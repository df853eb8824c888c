/*
 * Lowers the coins saved under the country's money key by a given cost.
 */
using UnityEngine;

public class CategoryManager : MonoBehaviour
{
    public string[] CatNames;

    public string Country;

    public void MoneyDecreased(int cost)
    {
        PlayerPrefs.SetInt(Country + "_money", PlayerPrefs.GetInt(Country + "_money") - cost);
    }
}
