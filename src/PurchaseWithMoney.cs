/*
 * Keeps an in-memory catalog of named items with integer prices and buys them against a Money
 * balance read and written through ZPlayerPrefs, marking each bought item by storing the string
 * "true" under its name. The catalog starts empty, so InitializeStore must run before prices are
 * looked up; calling it twice adds duplicate entries, and lookups use the first match.
 */
using UnityEngine;
using System.Collections.Generic;
public class PurchaseWithMoney : MonoBehaviour {
    public GameObject currentMenu;
    public class VirtualStore
    {
        
        public List<VirtualProduct> productList;

        public VirtualStore()
        {
            productList = new List<VirtualProduct>();
        }

        public void AddProductToStore(VirtualProduct prod)
        {
            productList.Add(prod);
        }

        /// <summary>
        /// Scans the list in order and returns the first matching price; an unknown name prices at
        /// 0, so buying it passes the money check.
        /// </summary>
        public int GetProductPriceByName(string name)
        {
            foreach(var a in productList)
            {
                if(a.productName == name)
                {
                    return a.productPrice;
                }
            }
            return 0;
        }

        public bool PurchaseProductByName(string name)
        {
            // An item already marked "true" is refused, returning false without changing the
            // balance.
            if (ZPlayerPrefs.HasKey(name) && ZPlayerPrefs.GetString(name) == "true")
            {
                return false;
            }
            // Example: with Money 80 and price 100 this returns false; with Money 150 the block
            // below leaves 50 and marks the item owned.
            if(GetProductPriceByName(name) > ZPlayerPrefs.GetInt("Money"))
            {
                return false;
            }
            
            if (GetProductPriceByName(name) <= ZPlayerPrefs.GetInt("Money"))
            {
                ZPlayerPrefs.SetInt("Money", ZPlayerPrefs.GetInt("Money") - GetProductPriceByName(name));
                ZPlayerPrefs.SetString(name, "true");
                return true;
            }
            return false;
        }
    }
    public class VirtualProduct
    {
        public string productName;
        public int productPrice;
        public VirtualProduct(string prodName, int prodPrice)
        {
            productName = prodName;
            productPrice = prodPrice;
        }


    }

    /// <summary>
    /// Allocated with the component but holds no products until InitializeStore runs.
    /// </summary>
    public VirtualStore mainStore = new VirtualStore();

    // Use this for initialization

    public void InitializeStore()
    {
        // All sixteen unlock entries cost 100 and the two test entries cost 500.
        mainStore.AddProductToStore(new VirtualProduct("unlock0", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock1", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock2", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock3", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock4", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock5", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock6", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock7", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock8", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock9", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock10", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock11", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock12", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock13", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock14", 100));
        mainStore.AddProductToStore(new VirtualProduct("unlock15", 100));
        mainStore.AddProductToStore(new VirtualProduct("test2", 500));
        mainStore.AddProductToStore(new VirtualProduct("test3", 500));
    }
    
}
