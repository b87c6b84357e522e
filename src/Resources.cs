using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Files kept in Firebase storage (index files, backgrounds, their miniatures and card backs) and
// their local copies.
public class Resources
{
	public enum Type { Data, Background, BackgroundMiniature, Back }

	public class Resource
	{
		public Type type;
		public string fileName;
		public string pathRelativeFolder;
		public int cost;

		public Resource(Type type)
		{
			this.type = type;
		}

		public string PathLocal => Application.persistentDataPath + "/" + pathRelativeFolder + fileName;
		public bool IsExistOnDevice => File.Exists(PathLocal);
	}

	public static Resource backsData, backgroundsData;
	public static List<Resource> backgrounds, backgroundsMiniatures, backs;

	// Builds the type's lists from its local index file, then applies the saved choice.
	public static void Initialize(Type type)
	{
		if (type == Type.Background)
		{
			backgrounds = BuildList(backgroundsData, Type.Background, "Backgrounds/", "Background_");
			backgroundsMiniatures = BuildList(backgroundsData, Type.BackgroundMiniature, "Backgrounds/Miniatures/", "Background_");
			string id = Files.ReadParam(Files.Param.BackgroundId);
			if (!string.IsNullOrEmpty(id))
			{
				Game.SetBackground(Convert.ToInt32(id));
			}
		}
		else if (type == Type.Back)
		{
			backs = BuildList(backsData, Type.Back, "Backs/", "Back_");
			string id = Files.ReadParam(Files.Param.BackId);
			if (!string.IsNullOrEmpty(id))
			{
				Card.SetCardsBack(Convert.ToInt32(id));
			}
		}
	}

	// Line i of the index file is the cost of file <prefix><i + 1>.png.
	public static List<Resource> BuildList(Resource data, Type type, string folder, string prefix)
	{
		List<Resource> list = new List<Resource>();
		string[] lines = File.ReadAllLines(data.PathLocal);
		for (int i = 0; i < lines.Length; i++)
		{
			list.Add(new Resource(type)
			{
				fileName = prefix + (i + 1) + ".png",
				pathRelativeFolder = folder,
				cost = Convert.ToInt32(lines[i])
			});
		}
		return list;
	}
}
