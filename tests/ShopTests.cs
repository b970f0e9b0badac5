/*
 * Tests in-app purchases in the Garage scene. UnityPurchasing's static paid flag decides whether a
 * purchase succeeds, and its catalog file lists the products. Start sets both before the scene is
 * built and returns the one Purchaser. Each test reruns in a fresh load of the game, so these
 * statics and the saved Money and RemoveAds preferences begin anew.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Object = UnityEngine.Object;

public class ShopTests
{
    static Purchaser Start(bool paid, string lacking = null)
    {
        UnityPurchasing.paid = paid;
        if (lacking != null)
        {
            // Copies the catalog to a temporary file without the lines that begin with the lacking
            // ID and a comma, then points the catalog at that copy.
            string catalog = Path.GetTempFileName();
            File.WriteAllLines(catalog, File.ReadLines(UnityPurchasing.catalog).Where(line => !line.StartsWith(lacking + ",")));
            UnityPurchasing.catalog = catalog;
        }
        Run.Start("Garage");
        // Single throws unless the scene holds exactly one Purchaser.
        return (Purchaser)Object.FindObjectsOfType(typeof(Purchaser)).Single();
    }

    [Fact]
    public void StartShowsTheSavedPricesThenTheStorePricesAndSavesThem()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        // The scene is built without Run.Start so that the console output of its first frame can
        // be captured.
        Host.Build("Garage");
        string shown = Run.Output(() => MonoBehaviour.RunFrame(0.1f));
        // The saved price must appear before the store price. If either line is missing, IndexOf
        // returns -1 and the range check fails.
        Assert.InRange(shown.IndexOf("Price Remove Ads: $ 3.00"), 0, shown.IndexOf("Price Remove Ads: $ 2.99"));
        Assert.Equal("$ 2.99", PlayerPrefs.GetString("RemoveAdsx", ""));
        Assert.Equal("$ 5.99", ((Purchaser)Object.FindObjectsOfType(typeof(Purchaser)).Single()).id300000.text);
    }

    [Theory]
    [InlineData(10000)]
    [InlineData(30000)]
    [InlineData(60000)]
    [InlineData(100000)]
    [InlineData(200000)]
    [InlineData(300000)]
    public void PaidCoinPackAddsItsCoins(int coins)
    {
        if (Run.Elsewhere(coins))
        {
            return;
        }
        Purchaser purchaser = Start(true);
        // The method is found by name, so 60000 calls BuyConsumable60000. Money starts at 0, so it
        // should end equal to coins.
        typeof(Purchaser).GetMethod("BuyConsumable" + coins).Invoke(purchaser, null);
        Assert.Equal("Purchase " + coins + " Coin successfully", Message.Instent.messageText.text);
        Assert.Equal(coins, PlayerPrefs.GetInt("Money", 0));
    }

    [Fact]
    public void UnpaidPurchaseIsLoggedAndAddsNothing()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        Purchaser purchaser = Start(false);
        // Without payment the failure is logged and neither Money nor RemoveAds changes.
        Assert.Contains("OnPurchaseFailed", Run.Output(purchaser.BuyConsumable10000));
        purchaser.BuyRemoveAds();
        Assert.Equal(0, PlayerPrefs.GetInt("Money", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds", 0));
    }

    [Fact]
    public void PaidRemoveAdsIsSaved()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        Start(true).BuyRemoveAds();
        Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds", 0));
    }

    [Fact]
    public void ProductTheCatalogLacksIsNotBought()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        // With the 60000 product dropped from the catalog, buying it leaves Money at 0.
        Start(true, Purchaser.kProductIDCoin60000).BuyConsumable60000();
        Assert.Equal(0, PlayerPrefs.GetInt("Money", 0));
    }
}
