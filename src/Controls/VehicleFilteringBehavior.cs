/*
 * Narrows a Telerik search list to Vehicle items whose plate number, VIN, owner name or owner
 * phone contains the typed text, ignoring case and surrounding spaces. FindMatchingItems skips
 * items already in escapedItems and returns an empty list when escapedItems holds exactly one
 * entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Telerik.Windows.Controls;

using EvdaVo.Models;

namespace Controls
{
    public class VehicleFilteringBehavior : FilteringBehavior
	{
		public override IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode)
		{
			List<object> result = new List<object>();
			if ((items == null) && string.IsNullOrEmpty(searchText))
			{
				return result;
			}

			if (escapedItems != null && (escapedItems.Count() == 1))
			{
				return result;
			}
			
			foreach (Vehicle item in items.OfType<Vehicle>())
			{
				
				if (!escapedItems.Contains(item))
				{
					if (isMatch(item, searchText))
						result.Add(item);
				}
			}

			return result;
			
		}

		/// <summary>
		/// Checks plate, VIN, owner name and owner phone in that order; without VehicleBase nothing
		/// matches, and without an owner only plate and VIN count. For example " ab1 " matches
		/// plate "XAB123".
		/// </summary>
		bool isMatch(Vehicle item, string searchText)
		{
			if (item.VehicleBase == null)
			{
				return false;
			}
			
			if (item.VehicleBase.PlateNumber.ToLower().Contains(searchText.Trim().ToLower()))
			{
				return true;	
			}
			
			if (item.VehicleBase.VIN.ToLower().Contains(searchText.Trim().ToLower()))
			{
				return true;
			}
			
			if (item.VehicleOwner == null)
			{
				return false;
			}
			if ( item.VehicleOwner.Name.ToLower().Contains(searchText.Trim().ToLower())) 
			{
				return true;
			}
			else if (item.VehicleOwner.PhoneNumber.ToLower().Contains(searchText.Trim().ToLower()))
			{
				return true;
			}
			return false;
		}
		
	}
}
