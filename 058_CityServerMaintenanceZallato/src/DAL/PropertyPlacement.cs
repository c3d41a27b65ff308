/*
 * Plain data holder for a from/to pair of XElement and integer, a string value and a list of XText
 * nodes.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace CityServer.Maintenance.Zallato.DAL
{
  public class PropertyPlacement
  {
    public XElement rFrom;
    public int cFrom;
    public XElement rTo;
    public int cTo;
    public string value;
    public List<XText> via = new List<XText>();
  }
}
