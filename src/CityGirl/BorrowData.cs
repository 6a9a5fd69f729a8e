/*
 * Plain payload naming an item, its owner, and whether the borrow is only a preview.
 */
using System;

namespace TabTale.CityGirl
{
	public class BorrowData 
	{
		public BorrowData ()
		{
		}
		
		public String ownerId;
		public String itemId;
		public bool previewOnly;
	}
}
