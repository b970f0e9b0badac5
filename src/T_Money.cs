/*
 * Adds an amount to the Money total in PlayerPrefs and shows the new total, so SetMoney(1000) from
 * 0 stores and shows 1000.
 */
using UnityEngine;
using UnityEngine.UI;

public class T_Money : MonoBehaviour
{
    public static T_Money instance;
    public Text moneyText;

    void Awake()
    {
        instance = this;
    }

    public void SetMoney(int amount)
    {
        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money", 0) + amount);
        moneyText.text = PlayerPrefs.GetInt("Money", 0).ToString();
    }
}
