/*
 * Holds two integer fields, both set to zero by the parameterless constructor.
 */
using UnityEngine;

public class LibraryCard  {


	public int cardcode;

	public int iskeep;

	public LibraryCard(){

		cardcode = 0;
		iskeep = 0;
	}

}
