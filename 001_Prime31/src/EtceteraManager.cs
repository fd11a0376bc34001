/*
 * Declares an empty manager type that adds nothing, so all its behavior comes from
 * AbstractManager.
 */
using UnityEngine;
using Prime31;


namespace Prime31
{	
	public class EtceteraManager : AbstractManager
	{
	}
}
