/*
 * Orders inventory items with nulls first, then by type in the fixed rank Fuel, CarDrawing,
 * CarPart, Booster. Within one type, drawings sort by ascending car id. Parts sort by upgrade type
 * name, then highest level first. Boosters sort by booster type name. Same-type items of any other
 * class compare as equal.
 */
using DB.Enums;
using DB.Meta;
using System.Collections.Generic;

public static class InventorySorting
{
	public class InventoryItemComparer : IComparer<InventoryItem>
	{
		public int Compare(InventoryItem item1, InventoryItem item2)
		{
			// 1. Null checks
			if (item1 == null)
			{
				if (item2 == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			if (item2 == null)
			{
				return 1;
			}
			// 2. Base checks
			if (item1.type == item2.type)
			{
				var car1 = item1 as InventoryItemCarDrawing;
				var car2 = item2 as InventoryItemCarDrawing;
				if (car1 != null && car2 != null)
				{
					return CompareCarDrawing(car1, car2);
				}
				var part1 = item1 as InventoryItemCarPart;
				var part2 = item2 as InventoryItemCarPart;
				if (part1 != null && part2 != null)
				{
					return CompareCarPart(part1, part2);
				}
				var boost1 = item1 as InventoryItemBooster;
				var boost2 = item2 as InventoryItemBooster;
				if (boost1 != null && boost2 != null)
				{
					return CompareBoosters(boost1, boost2);
				}
			}
			else
			{
				// A Booster against a Fuel item: the Fuel check matches type2 and returns 1, so
				// the Booster sorts after it. Types outside the four ranked ones sort after all of
				// them and compare equal to one another.
				return CompareItemTypes(item1.type, item2.type);
			}
			// This is reached when the types match but the two objects are not both of one handled
			// class.
			return 0;
		}

		public int CompareCarDrawing(InventoryItemCarDrawing item1, InventoryItemCarDrawing item2)
		{
			return CompareInt(item1.carId, item2.carId);

		}

		public int CompareCarPart(InventoryItemCarPart item1, InventoryItemCarPart item2)
		{
			if (item1.upgradeType == item2.upgradeType)
			{
				// The arguments are swapped to sort in descending order: for levels 3 and 1 this
				// is CompareInt(1, 3) = -1, so level 3 comes first.
				return CompareInt(item2.upgradeLevel, item1.upgradeLevel);
			}
			// Upgrade types are ordered by their enum names as text, not by their numeric values.
			return CompareString(item1.upgradeType.ToString(), item2.upgradeType.ToString());
		}

		public int CompareBoosters(InventoryItemBooster item1, InventoryItemBooster item2)
		{
			return CompareString(item1.boosterType.ToString(), item2.boosterType.ToString());
		}

		public int CompareItemTypes(InventoryItemType type1, InventoryItemType type2)
		{
			// Each pass ranks one target type ahead of everything else, and the first pass that
			// separates the two types decides the result.
			int sortValue = CompareItemTypes(type1, type2, InventoryItemType.Fuel);
			if (sortValue == 0)
			{
				sortValue = CompareItemTypes(type1, type2, InventoryItemType.CarDrawing);
			}
			if (sortValue == 0)
			{
				sortValue = CompareItemTypes(type1, type2, InventoryItemType.CarPart);
			}
			if (sortValue == 0)
			{
				sortValue = CompareItemTypes(type1, type2, InventoryItemType.Booster);
			}
			return sortValue;
		}

		public int CompareItemTypes(InventoryItemType type1, InventoryItemType type2, InventoryItemType targetType)
		{
			if (type1 == targetType)
			{
				return -1;
			}
			if (type2 == targetType)
			{
				return 1;
			}
			return 0;
		}

		public int CompareInt(int value1, int value2)
		{
			if (value1 < value2)
			{
				return -1;
			}
			if (value1 > value2)
			{
				return 1;
			}
			return 0;
		}

		public int CompareString(string value1, string value2)
		{
			// string.CompareTo compares by the current culture, not by ordinal values.
			return value1.CompareTo(value2);
		}
	}
}
