/*
 * Describes one Unity IAP product by name and ProductType with a debug flag; shorter constructors
 * default to Consumable and isDebug false.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPItem 
{
	public bool isDebug;
	public string name;
	public ProductType type;

	public IAPItem(string name)
	{
		this.name = name;
		this.type = ProductType.Consumable;
		this.isDebug = false;
	}

	public IAPItem(string name, ProductType type)
	{
		this.name = name;
		this.type = type;
		this.isDebug = false;
	}

	public IAPItem(string name, ProductType type, bool isDebug)
	{
		this.name = name;
		this.type = type;
		this.isDebug = isDebug;
	}
}
