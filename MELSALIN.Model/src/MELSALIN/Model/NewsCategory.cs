/*
 * Holds one news category node and builds its key, joining a non-empty parent category and its own
 * category with '@'.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	[Serializable]
	public class NewsCategory
	{
		internal string parentCategory;
		internal string ownCategory;
		internal string name;
		internal bool canCheck;

		public string Category
		{
			get
			{
				// Example: parent "world" and own "asia" give "world@asia"; an empty parent gives
				// "asia", and a null parent is not equal to "" and gives "@asia".
				if (String.Equals(this.parentCategory, ""))
				{
					return this.ownCategory;
				}
				return string.Format("{0}@{1}", this.parentCategory, this.ownCategory);
			}
		}
	}
}
