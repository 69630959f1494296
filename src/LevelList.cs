/*
 * Level pairs a scene name with its unlock type and button sprite. LevelList holds the ordered
 * list that controllers search by scene name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Level
{
	public string name;
	
	public enum LevelTypeEnum { free, paid, facebook };

	public LevelTypeEnum levelType;
	public Sprite sprite;

}

public class LevelList : MonoBehaviour
{
	public List<Level> levels;

}
