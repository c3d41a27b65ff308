/*
 * Contract the service loads per server name: one call renders press lines into a stream, the
 * other returns geometry results for given layers.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.IO;

namespace Peldavia.MapGISCitySvr.PressLine
{
    public interface IPressLineFactory : IServiceFactory, ICloneable
    {
        Stream _DrawPressLine(ExportInputCon exportinputcon, string strLayerIDs,
             string strFldIDs);

        PressLine.StreamResult _GetStreamInfo(ExportInputCon exportinputcon, string strLayerIDs);
    }
}
