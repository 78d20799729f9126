using UnityEngine; 
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;
using System.Reflection;


/// <summary>
/// 
/// WARNING:
/// 
/// If you add/remove/rename members in any SaveData class, you should try to override OnReadFinished on the SaveData that was changed and
/// deal with upgrades in there
/// 
/// </summary>
[System.Serializable]
public class SaveData : ISerializable, IDeserializationCallback {

#region Member Vars

	//SerializationInfo is temporarily stored here until the whole graph of objects can be inflated
	protected SerializationInfo siSaved;

#endregion 

#region Constructors

	//default constructor does nothing
	public SaveData(){
	}

	//this constructor is used to inflate the members when an object is deserialized
	public SaveData(SerializationInfo info, StreamingContext ctxt){
		// The info is kept until OnDeserialization, when the whole object graph exists, and then
		// released after OnReadFinished runs once.
		siSaved = info;
		
		OnReadSave(info, ctxt);
	}

#endregion

#region Save Behavior

	//sets the default filename
	public static string currentFilePath = "SaveData.sav";

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
		
		OnWriteSave(info, ctxt);
	}
	
	// IDeserializationCallback must be implemented
	public virtual void OnDeserialization(System.Object oSender) {
		//if this is true, then the object graph is complete, so we can finish deserializing
		if(siSaved != null){
			OnReadFinished(siSaved);
			siSaved = null;
		}
	}
	
	// called when there is no play data, so initializes the data here
	public virtual void InitSave(){

	}
	
	//save and load behaviour that must be overridden
	protected virtual void OnReadSave(SerializationInfo info, StreamingContext ctxt){}
	protected virtual void OnWriteSave(SerializationInfo info, StreamingContext ctxt){}
	
	// this is called after the Save data has been read in. It allows us to mangage upgrading save data with proper "upgradeIndex"
	public virtual void OnReadFinished(SerializationInfo info){}
	
	public virtual void OnLoadFinished(){}
	public virtual void OnSaveFinished(){}

	//gets the dictionary values as (key, value) pairs in an array in the save info
	public static void SerializeDict<K, T>(string name, Dictionary<K, T> dict, SerializationInfo info)
	{
		List<K> list1 = new List<K>(dict.Keys);
		List<T> list2 = new List<T>(dict.Values);

		// Keys and values go into two arrays paired by index. Dictionary enumerates Keys and
		// Values in the same order, so key i matches value i.
		info.AddValue(CipherString(name + "_k"), list1.ToArray());
		info.AddValue(CipherString(name + "_v"), list2.ToArray()); 
	}
	
	//creates dictionary of key/value pairs from array
	public static Dictionary<K, T> UnserializeDict<K, T>(string name, SerializationInfo info)
	{
		K[] keys = null;
		T[] values = null;

		try
		{
			// A missing or mistyped entry yields an empty dictionary rather than an exception. A
			// duplicate key in the stored arrays is not caught here and throws from Add.
			keys = (K[]) info.GetValue(CipherString(name + "_k"), typeof(K[]));
			values = (T[]) info.GetValue(CipherString(name + "_v"), typeof(T[]));
		}
		catch
		{
			return new Dictionary<K,T>(0);
		}
		Dictionary<K, T> temp = new Dictionary<K,T>(values.Length);
		for(int i=0; i<values.Length; i++)
			temp.Add(keys[i], values[i]);
		
		return temp;
	}
	
	//gets the list as an array in the save info
	public static void SerializeList<T>(string name, List<T> list, SerializationInfo info)
	{
		info.AddValue(CipherString(name), list.ToArray()); 
	}
	
	//creates a list from array
	public static List<T> UnserializeList<T>(string name, SerializationInfo info)
	{
		T[] values = null;

		try
		{	
			// A missing entry yields an empty list, so older saves without this field still load.
			values = (T[]) info.GetValue(CipherString(name), typeof(T[]));
		}
		catch
		{
			return new List<T>(0);
		}
		
		List<T> temp = new List<T>(values.Length);
		
		foreach(T value in values)
			temp.Add(value);
		
		return temp;
	}
	
	//gets hashtable (key, value) pairs as array in the save info
	public static void SerializeHash(string name, Hashtable hash, SerializationInfo info)
	{
		int i = hash.Count;
		object[] keys = new object[i];
		object[] values = new object[i];
		
		i = 0;
		// Hashtable also enumerates Keys and Values in matching order, which keeps the two arrays
		// paired by index.
		foreach(object key in hash.Keys)
		{
			keys[i] = key;
			i++;
		}
		
		i=0;
		foreach(object value in hash.Values)
		{
			values[i] = value;
			i++;
		}
		
		info.AddValue(CipherString(name+"_k"), keys);
		info.AddValue(CipherString(name+"_v"), values);
	}
	
	//creates hashtable from the array pairs
	public static Hashtable UnserializeHash(string name, SerializationInfo info)
	{
		object[] keys, values;

		try
		{
			keys = (object[]) info.GetValue(CipherString(name+"_k"), typeof(object[]));
			values = (object[]) info.GetValue(CipherString(name+"_v"), typeof(object[]));
		}
		catch
		{
			return new Hashtable(0);
		}
		Hashtable hash = new Hashtable(keys.Length);
		
		for(int i=0; i<keys.Length; i++)
		{
			hash.Add(keys[i], values[i]);
		}
		
		return hash;
	}
	
	//uses the default filepath
	public static void SaveToFile(SaveData data){
		SaveToFile(data, currentFilePath);
	}

	//saves a saveData object to the passed in path
	public static void SaveToFile(SaveData data, string filePath){

		// FileMode.Create truncates any existing file, so each save fully replaces the previous
		// one.
		Stream stream = File.Open(Application.persistentDataPath + "/" + filePath, FileMode.Create);
		BinaryFormatter bformatter = new BinaryFormatter();

		bformatter.Binder = new VersionDeserializationBinder();
		bformatter.Serialize(stream, data);
		stream.Close();
		data.OnSaveFinished();
	}

	//uses the default filepath
	public static T LoadFromFile<T>() where T : SaveData, new()
	{
		return LoadFromFile<T>(currentFilePath);
	}

	//loads saved data from the passed in filepath
	public static T LoadFromFile<T>(string filePath) where T : SaveData, new()
	{

		// With no file on disk, a fresh save is written first, so the read below always has a file
		// to open.
		T data = new T();

		//check if the save file exists
		if(!File.Exists(Application.persistentDataPath + "/" + filePath))
		{
			//initialize the save data
			data.InitSave();
			
			//save it
			SaveToFile(data, filePath);
		}
		
		Stream stream = File.Open(Application.persistentDataPath + "/" + filePath, FileMode.Open);
		BinaryFormatter bformatter=new BinaryFormatter();
		bformatter.Binder = new VersionDeserializationBinder(); 
		
		try
		{
			data = (T) bformatter.Deserialize(stream);
			stream.Close();
		}
		catch
		{	//old data is corrupt
			Debug.LogWarning("Failed To Load Save");

			stream.Close();
			
			data = new T();
			data.InitSave();

			SaveToFile(data, filePath);
		}

		data.OnLoadFinished();

		return data;
	}
	
	//uses the default filepath
	public static void DeleteSave(){
		DeleteSave(currentFilePath);
	}

	public static void DeleteSave(string filePath){
		if(File.Exists(Application.persistentDataPath + "/" + filePath)){

			File.Delete(Application.persistentDataPath + "/" + filePath);
		}
	}

#endregion

#region Utility Functions

	/// <summary>
	/// Reverses CipherString by shifting -13. Every stored name goes through CipherString, so reads
	/// must use the same name that was written.
	/// </summary>
	public static string UnCipherString(string valueName){
		return Cipher.Caesar(valueName, -13);
	}

	public static string CipherString(string valueName){
		return Cipher.Caesar(valueName, 13);
	}

	//store individual values

	public static void Serialize(SerializationInfo info, string valueName, int value){
		info.AddValue(CipherString(valueName), value);
	}
	public static int Unserialize(SerializationInfo info, string valueName, int defaultValue){

		try{
			return (int) info.GetValue(CipherString(valueName), typeof(int));

		}catch{

			return defaultValue;
		}
	}
	
	public static void Serialize(SerializationInfo info, string valueName, bool value){
		info.AddValue(CipherString(valueName), value);
	}
	public static bool Unserialize(SerializationInfo info, string valueName, bool defaultValue){

		try{
			return (bool) info.GetValue(CipherString(valueName), typeof(bool));
	
		}catch{
			
			return defaultValue;
		}
	}

	public static void Serialize(SerializationInfo info, string valueName, uint value){
		info.AddValue(CipherString(valueName), value);
	}
	public static uint Unserialize(SerializationInfo info, string valueName, uint defaultValue){
		
		try{
			return (uint) info.GetValue(CipherString(valueName), typeof(uint));
			
		}catch{
			return defaultValue;
		}
	}

	public static void Serialize(SerializationInfo info, string valueName, string value){
		
		string cipheredValueName = CipherString(valueName);
		// The string value is ciphered as well as its name, so it must be read back through the
		// string overload to be unciphered.
		info.AddValue(cipheredValueName, CipherString(value));
	}
	public static string Unserialize(SerializationInfo info, string valueName, string defaultValue){
		
		try{
			string cipheredValueName = CipherString(valueName);
			return UnCipherString((string) info.GetValue(cipheredValueName, typeof(string)));

		}catch{

			return defaultValue;
		}
	}

	public static void Serialize(SerializationInfo info, string valueName, float value){
		info.AddValue(CipherString(valueName), value);
	}
	public static float Unserialize(SerializationInfo info, string valueName, float defaultValue){
		
		try{
			return (float) info.GetValue(CipherString(valueName), typeof(float));
			
		}catch{
			return defaultValue;
		}
	}

	/// <summary>
	/// Overload resolution prefers the typed overloads above for int, bool, uint, string and float;
	/// only other types reach this generic pair.
	/// </summary>
	public static void Serialize<T>(SerializationInfo info, string valueName, T value){
		info.AddValue(CipherString(valueName), value);
	}
	public static T Unserialize<T>(SerializationInfo info, string valueName, T defaultValue){
		
		try{
			return (T) info.GetValue(CipherString(valueName), typeof(T));
		
		}catch{

			return defaultValue;
		}
	}

#endregion

}
