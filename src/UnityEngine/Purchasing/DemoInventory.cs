/*
 * Logs the result of fulfilling a purchased product: the one known product id gets a success
 * message, and any other id, including null, is logged as unrecognized.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Purchasing;

// ReSharper disable once CheckNamespace

namespace UnityEngine.Purchasing
{

	[AddComponentMenu("")] // Hide from the Add Component menu
	public class DemoInventory : MonoBehaviour
	{
		private static Dictionary<string, int> ev;

		public void Fulfill(string productId)
		{
			switch (productId)
			{
				case "100.gold.coins":
					Debug.Log("You Got Money!");
					break;
				default:
					Debug.Log(string.Format("Unrecognized productId \"{0}\"", productId));
				break;
			}
		}
	}
}
