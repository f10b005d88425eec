/*
 * Splits a list into fixed-size pages with a 1-based current page, and maps a position on that
 * page to list index (page − 1) · itemsOnPage + position. The item and page counts are taken once
 * at construction.
 */
using System;
using System.Collections.Generic;

namespace ni.utils.paginate {
	public class Paginator<T> {

		private List < T > myItems;
		
		private int myTotalItems;
		private int myTotalPages;
		private int myItemsOnPage;
		private int myCurrentPage;

		public Paginator ( List < T > allItems, int itemsOnPage ) {
			myItems = allItems;
			myTotalItems = allItems.Count;

			myItemsOnPage = itemsOnPage;
			// 23 items with 10 per page gives 3 pages.
			myTotalPages = ( int )Math.Ceiling ( ( float )myTotalItems / itemsOnPage );

			myCurrentPage = 1;
		}

		public T getItem ( int indexOnPage ) {
			// No bounds check here; call isItemExists first.
			return myItems [ indexOnPage + ( myCurrentPage - 1 ) * myItemsOnPage ];
		}

		public bool isItemExists ( int indexOnPage ) {

			if ( indexOnPage < 0 || indexOnPage >= myItemsOnPage ) {
				return false;
			}

			int index = indexOnPage + ( myCurrentPage - 1 ) * myItemsOnPage;

			// On the last page of that example, only positions 0–2 report true.
			return index < myTotalItems;
		}
		
		public bool gotoNextPage ( ) {
			if ( myCurrentPage < myTotalPages ) {
				myCurrentPage ++;
				return true;
			}

			return false;
		}
		
		public bool gotoPreviousPage ( ) {
			if ( myCurrentPage > 1 ) {
				myCurrentPage --;
				return true;
			}

			return false;
		}

	}
}
