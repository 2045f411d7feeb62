/*
 * Holds no state; its only member is an empty constructor.
 */
using UnityEngine;

public class SeriaCodeDataController
{


	public SeriaCodeDataController ()
	{

             
	}

}
