/*
 * Serializable record that pairs a product's item id with its store-specific ids and records
 * whether it is consumable.
 */
using UnityEngine;
using System;

[Serializable]
public class ProductData
{
    public string ItemId;
    public string AppleId;
    public string BazaarId;
    public bool IsConsumable;
}
