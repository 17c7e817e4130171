/*
 * Serializable save record: a key with a bool and an int, defaulting to false and 0.
 */
using System;

[Serializable]
public class SaveGameEntry
{
	public string key;
	public bool boolValue = false;
	public int intValue = 0;

	public SaveGameEntry(string key)
	{
		this.key = key; //Store the key name
	}
		

}
