/*
 * Plain data holder for a starting row index, an XRow and a list of repeating XElements.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace CityServer.Maintenance.Zallato.DAL
{
  public class XTable
  {
    public int rowIdFrom;
    public XRow rowFrom = new XRow();
    public List<XElement> repeating = new List<XElement>();
  }
}
