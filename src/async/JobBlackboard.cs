/*
 * String-keyed object store for a Job; pushJob links each nested job's board to a parent. get
 * looks only in this board and throws KeyNotFoundException for a missing key, while set adds or
 * overwrites.
 */
using System.Collections.Generic;
using ni.algo.collection;

namespace ni.@async
{
    public class JobBlackboard
    {
        Dictionary<string, object> myDictionary = new Dictionary<string, object>();
        JobBlackboard myParentBlackboard;

        public JobBlackboard()
        {
        }

        public object get(string key)
        {
            return myDictionary[key];
        }

        public void set(string key, object value)
        {
            myDictionary[key] = value;
        }

        public object getParent()
        {
            return myParentBlackboard;
        }

        public void setParent(JobBlackboard parentBlackboard)
        {
            myParentBlackboard = parentBlackboard;
        }
    }
}
