/*
 * Declares the Callback and ExceptionHandler delegate types; DelegateUtils holds no members.
 */
using System;

namespace ni.@async
{
    public delegate void Callback(object value = null);
	public delegate void ExceptionHandler(Exception e);
	
    public class DelegateUtils
    {
	}
}
