/*
 * Reports a table view row count equal to the number of Reference objects in the public References
 * list, which starts empty.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
	public class tblReferenceDataSource : NSTableViewDataSource
	{
		public List<Reference> References = new List<Reference>();

		public tblReferenceDataSource() { }

		public override nint GetRowCount(NSTableView tableView)
		{
			return References.Count;
		}


	}
}
