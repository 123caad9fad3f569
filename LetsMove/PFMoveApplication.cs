/*
 * Binds one parameterless native function exported by the LetsMove framework for managed callers.
 */
using System.Runtime.InteropServices;
using ApiDefinition;

namespace LetsMove {
	public static class LetsMove {
		[DllImport("LetsMove.framework/LetsMove")]
		public static extern void PFMoveToApplicationsFolderIfNecessary ();
	}
} 
