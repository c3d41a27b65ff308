/*
 * Plain data holder for an ordered, initially empty list of XCell entries.
 */
using System.Collections.Generic;

namespace CityServer.Maintenance.Zallato.DAL
{
  public class XRow
  {
    public List<XCell> xCells = new List<XCell>();
  }
}
