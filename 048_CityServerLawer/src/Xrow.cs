/*
 * Holds one row as an ordered list of XCell entries, starting empty.
 */
using System.Collections.Generic;

namespace CityServer.Lawer
{
    public class XRow
    {
        public List<XCell> xCells = new List<XCell>();
    }
}
