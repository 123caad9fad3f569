/*
 * Reports a table view row count equal to the number of entries in the public Papers list, which
 * starts empty.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
	public class tblPaperDataSource : NSTableViewDataSource
	{
		public List<Paper> Papers = new List<Paper>();

		public tblPaperDataSource()
		{
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			return Papers.Count;
		}
	}

}
