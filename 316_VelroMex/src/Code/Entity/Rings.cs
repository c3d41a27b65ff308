/*
 * Holds a three-level nested list of doubles in one serializable property.
 */
using System;
using System.Collections.Generic;

namespace VelroMex.Code.Entity
{
	[Serializable]
	public class Rings
    {
       public  List<List<List<double>>> rings { get; set; }
    }
}
