/*
 * Checks the asset path sorter SavaObjData and the saved-entry list SaveNameDate by calling their
 * public methods directly and reading their fields.
 */
using System;
using UnityEngine;
using Xunit;
using static NordeTia.Tests.PartScripts.Rig;

namespace NordeTia.Tests.PartScripts
{
	// The art data tools of part: SavaObjData sorts asset paths by type, SaveNameDate keeps a list of saved entries.
	public class DataToolTests : IDisposable
	{
		public DataToolTests() { EngineLoop.Reset(); }
		public void Dispose() { End(); }

		[Fact]
		public void SaveDataSortsPathsByTypeAndDropsRepeatedModels()
		{
			var tool = new GameObject("tools").AddComponent<SavaObjData>();
			// Buckets 0 to 6 take FBX, jpg, png, tga, prefab, anim and mat paths. The repeated
			// "hero.FBX", the lower-case "old.fbx" and the extensionless "readme" land in no
			// bucket, bucket 7 stays null, and AllLength counts the eight buckets.
			string[] paths = { "hero.FBX", "hero.FBX", "boss.FBX", "sky.jpg", "icon.png", "a.b.png", "wall.tga",
				"card.prefab", "run.anim", "skin.mat", "old.fbx", "readme" };
			tool.SaveData(new objData { PathName = paths });
			Assert.Equal(new[] { "hero.FBX", "boss.FBX" }, tool.ObjData[0].PathName);
			Assert.Equal(new[] { "sky.jpg" }, tool.ObjData[1].PathName);
			Assert.Equal(new[] { "icon.png" }, tool.ObjData[2].PathName);   // "a.b.png" reads as type "b"
			Assert.Equal(new[] { "wall.tga" }, tool.ObjData[3].PathName);
			Assert.Equal(new[] { "card.prefab" }, tool.ObjData[4].PathName);
			Assert.Equal(new[] { "run.anim" }, tool.ObjData[5].PathName);
			Assert.Equal(new[] { "skin.mat" }, tool.ObjData[6].PathName);
			Assert.Null(tool.ObjData[7].PathName);
			Assert.Equal(8, tool.AllLength);
			Assert.Same(paths, tool.all);
		}

		[Fact]
		public void SaveNameDateAddsRemovesSplitsLabelsAndStartsAgainAfterDelete()
		{
			var list = new GameObject("saves").AddComponent<SaveNameDate>();
			list.SaveInfo = new saveInfo[0];   // as the inspector holds an empty list
			list.Add(new saveInfo { saveName = "hero", TypeIndex = 1 });
			list.Add(new saveInfo { saveName = "map", TypeIndex = 2, saveLable = new[] { "a", "b,c" } });
			Assert.Equal(new[] { "hero", "map" }, Array.ConvertAll(list.SaveInfo, s => s.saveName));
			// OldSaveType follows the TypeIndex of the last entry added.
			Assert.Equal(2, list.OldSaveType);

			// Jiancha(1) splits entry 1's comma-joined labels, so "b,c" becomes "b" and "c".
			list.Jiancha(1);
			Assert.Equal(new[] { "a", "b", "c" }, list.SaveInfo[1].saveLable);
			list.coRemoveAt(0);
			Assert.Equal("map", Assert.Single(list.SaveInfo).saveName);

			// After dele the list is null, and Add then starts a new one-entry array.
			list.dele();
			Assert.Null(list.SaveInfo);
			list.Add(new saveInfo { saveName = "boss", TypeIndex = 3 });
			Assert.Equal("boss", Assert.Single(list.SaveInfo).saveName);
			Assert.Equal(3, list.OldSaveType);
		}
	}
}
