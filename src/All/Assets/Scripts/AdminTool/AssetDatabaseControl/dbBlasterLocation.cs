/*
 * Holds two-way lookup tables between blaster ids and the zones, zone fields, missions and world
 * instances that contain them. The tables are stored in an asset as entries that each map one key
 * to a list of ids. Each getter scans its table from the start and returns the value of the first
 * entry whose key matches. When no key matches, it returns a new empty array. The overloads taking
 * specZone keep only the ids that, rounded down to a multiple of 1000, equal specZone.
 */
using UnityEngine;

/// <summary>
/// The four …ContainBlaster tables map a container id to blaster ids, and the four blasterLocate…
/// tables map a blaster id back to container ids. Nothing here checks that each pair agrees.
/// </summary>
public class dbBlasterLocation : ScriptableObject { 
	public dbBlasterLocationElement[] zoneContainBlaster = new dbBlasterLocationElement[0];
	public dbBlasterLocationElement[] zoneFieldContainBlaster = new dbBlasterLocationElement[0];
	public dbBlasterLocationElement[] missionContainBlaster = new dbBlasterLocationElement[0];
	public dbBlasterLocationElement[] worldInstanceContainBlaster = new dbBlasterLocationElement[0];
	public dbBlasterLocationElement[] blasterLocateZone = new dbBlasterLocationElement[0];
	public dbBlasterLocationElement[] blasterLocateZoneField = new dbBlasterLocationElement[0];
	public dbBlasterLocationElement[] blasterLocateMission = new dbBlasterLocationElement[0];
	public dbBlasterLocationElement[] blasterLocateWorldInstance = new dbBlasterLocationElement[0];

	/// <summary>
	/// Duplicate keys cause no error, but only the first match is ever returned. The matched array
	/// is returned itself, not copied, so writing into it changes the asset's data.
	/// </summary>
	public int[] getBlaster_From_Zone(int zoneId)
	{
		for (int i = 0; i < zoneContainBlaster.Length; i++)
		{
			if (zoneContainBlaster[i].key == zoneId) return zoneContainBlaster[i].value;
		}
		return new int[]{};
	}

	public int[] getBlaster_From_ZoneField(int zoneFieldId)
	{
		for (int i = 0; i < zoneFieldContainBlaster.Length; i++)
		{
			if (zoneFieldContainBlaster[i].key == zoneFieldId) return zoneFieldContainBlaster[i].value;
		}
		return new int[]{};
	}

	public int[] getBlaster_From_Mission(int missionId)
	{
		for (int i = 0; i < missionContainBlaster.Length; i++)
		{
			if (missionContainBlaster[i].key == missionId) return missionContainBlaster[i].value;
		}
		return new int[]{};
	}

	public int[] getBlaster_From_WorldInstance(int worldInstanceId)
	{
		for (int i = 0; i < worldInstanceContainBlaster.Length; i++)
		{
			if (worldInstanceContainBlaster[i].key == worldInstanceId) return worldInstanceContainBlaster[i].value;
		}
		return new int[]{};
	}

	public int[] getZone_From_Blaster(int blasterId)
	{
		for (int i = 0; i < blasterLocateZone.Length; i++)
		{
			if (blasterLocateZone[i].key == blasterId) return blasterLocateZone[i].value;
		}
		return new int[]{};
	}

	public int[] getZoneField_From_Blaster(int blasterId)
	{
		return getZoneField_From_Blaster(blasterId, 0);
	}

	/// <summary>
	/// A specZone of zero or less returns the whole stored array. Above zero, a new filtered array
	/// is built, which may be empty even when the blaster key exists.
	/// </summary>
	public int[] getZoneField_From_Blaster(int blasterId, int specZone)
	{
		for (int i = 0; i < blasterLocateZoneField.Length; i++)
		{
			if (blasterLocateZoneField[i].key == blasterId)
			{
				if(specZone > 0)
				{
					var zoneFieldList = new System.Collections.Generic.List<int>();
					foreach(var zoneField in blasterLocateZoneField[i].value)
					{
						// Rounds the id down to its thousand: 12034 - 34 = 12000, so the id is
						// kept only if specZone is 12000.
						var zone = zoneField - zoneField%1000;
						if(zone == specZone) zoneFieldList.Add(zoneField);
					}
					return zoneFieldList.ToArray();
				}
				else
				return blasterLocateZoneField[i].value;
			}
		}
		return new int[]{};
	}

	public int[] getMission_From_Blaster(int blasterId)
	{
		for (int i = 0; i < blasterLocateMission.Length; i++)
		{
			if (blasterLocateMission[i].key == blasterId) return blasterLocateMission[i].value;
		}
		return new int[]{};
	}

	public int[] getWorldInstance_From_Blaster(int blasterId)
	{
		return getWorldInstance_From_Blaster(blasterId, 0);
	}
	
	/// <summary>
	/// Applies the same thousands filter as getZoneField_From_Blaster, here to world instance ids.
	/// </summary>
	public int[] getWorldInstance_From_Blaster(int blasterId, int specZone)
	{
		for (int i = 0; i < blasterLocateWorldInstance.Length; i++)
		{
			if (blasterLocateWorldInstance[i].key == blasterId)
			{
				if(specZone > 0)
				{
					var worldList = new System.Collections.Generic.List<int>();
					foreach(var world in blasterLocateWorldInstance[i].value)
					{
						var zone = world - world%1000;
						if(zone == specZone) worldList.Add(world);
					}
					return worldList.ToArray();
				}
				else
					return blasterLocateWorldInstance[i].value;
			}
		}
		return new int[]{};
	}
}
