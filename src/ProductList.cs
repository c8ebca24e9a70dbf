/*
 * Product catalogue loaded as JSON from the products text resource and kept as one lazily created
 * shared instance. Products are grouped per Department, and GetRandom picks one of a department's
 * products.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class ProductData
{
    public string name;
    public float price;
    public int shelfCap;
    public int casePack;
    public string upc;
    public Department department;
}

[Serializable]
public class ProductList {
    public const string Path = "products";

    public Dictionary<Department, ProductData[]> departmentProducts = new Dictionary<Department, ProductData[]>();

    private static ProductList instance;

    public static ProductList Instance
    {
        get
        {
            if( null == instance )
            {
                instance = Load();
            }
            return instance;
        }
    }

    public static ProductList Load()
    {
        var asset = Resources.Load<TextAsset>(Path);
        return JsonConvert.DeserializeObject<ProductList>(asset.text);
    }

    public string ToJson()
    {
        return JsonConvert.SerializeObject(this);
    }

    /// <summary>
    /// Departments with no entry fall back to GroceryDryGoods; Random.Range with int bounds
    /// excludes the upper one, so any index from 0 to Length-1 can be drawn.
    /// </summary>
    public ProductData GetRandom(Department department)
    {
        if (!departmentProducts.ContainsKey(department))
        {
            department = Department.GroceryDryGoods;
        }
        var products = departmentProducts[department];
        return products[Random.Range(0, products.Length)];
    }
}
