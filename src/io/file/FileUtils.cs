/*
 * Wraps System.IO directory queries so callers can pass several wildcard patterns joined by '|'.
 * Each pattern gets its own search, and the results are concatenated. File deletion builds on the
 * same file search. A separate helper hands a path to Unity's URL opener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ni.io.file
{
	////////////////////////////////////////////////////

	public abstract class FileUtils
	{
		/// <summary>
		/// Appends to the caller's list instead of replacing it, so results can build up across
		/// calls. For filters "*.png|*.jpg" it searches twice, and a file that matches both
		/// patterns is added once per pattern.
		/// </summary>
		public static List<string> getFiles( List<string> result, string sourceFolder, string filters, SearchOption searchOption = SearchOption.TopDirectoryOnly )
		{
			String[] filtersArray = filters.Split( '|' );

			for ( int i = 0; i < filtersArray.Length; i++ )
			{
				result.AddRange( Directory.GetFiles( sourceFolder, filtersArray[ i ], searchOption ) );
			}

			return result;
		}

		///////////////////////////////////////

		public static List<string> getFiles( string sourceFolder, string filters, SearchOption searchOption = SearchOption.TopDirectoryOnly )
		{
			return getFiles( new List<string>(), sourceFolder, filters, searchOption );
		}

		///////////////////////////////////////

		public static void deleteFiles( string sourceFolder, string filters, SearchOption searchOption = SearchOption.TopDirectoryOnly )
		{
			List<string> list = getFiles( new List<string>(), sourceFolder, filters, searchOption );

			for ( int i = 0; i < list.Count; i++ )
			{
				File.Delete( list[ i ] );
			}
		}

		///////////////////////////////////////

		public static List<string> getFolders( string sourceFolder, string filters, SearchOption searchOption = SearchOption.TopDirectoryOnly )
		{
			List<string> result = new List<string>();

			String[] filtersArray = filters.Split( '|' );
			foreach ( String filter in filtersArray )
			{
				result.AddRange( Directory.GetDirectories( sourceFolder, filter, searchOption ) );
			}

			return result;
		}

		///////////////////////////////////////

		public static void showInExplorer( string filePath )
		{
			Application.OpenURL( "file://" + filePath );
		}
	};

}
