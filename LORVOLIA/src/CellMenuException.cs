using System;

/// <summary>
/// A cell of the cell menu is set up wrongly (data map positions, prefab without CellAccess).
/// </summary>
public class CellMenuException : Exception
{
	public CellMenuException(string message) : base(message)
	{
	}
}
