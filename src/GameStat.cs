/*
 * Custom attribute carrying a name given at construction and a version set to 1.0.
 */
using System;

public class GameStat: Attribute
{
	public string name;
	public double version;
	public GameStat( string name ) 
	{
		this.name = name;
		version = 1.0;
	}
}
