/*
 * Keeps an observable list of MapPoint objects and caches their combined envelope. The constructor
 * hooks CollectionChanged, which clears the cache and moves GeometryChanged subscriptions from
 * removed points to added ones. A geometry change on a point still in the list clears the cache
 * again and raises PointChanged. GetEnvelope rebuilds the cache lazily.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    [TypeConverter(typeof(Base.PointCollectionConverter))]
    public class PointCollection : ObservableCollection<MapPoint>
    {
        /// <summary>
        /// Cached union of member extents; null means GetEnvelope must recompute it.
        /// </summary>
        private Envelope extent;
        public PointCollection()
        {
            CollectionChanged += new NotifyCollectionChangedEventHandler(PointCollection_CollectionChanged);
        }

        /// <summary>Calculates the collection envelope.</summary>
        private Envelope CalculateEnvelope()
        {
            Envelope envelope = null;
            foreach (MapPoint point in this)
            {
                if (point != null)
                {
                    // The first non-null point seeds the envelope and later points are unioned in.
                    // An empty or all-null list returns null.
                    envelope = (envelope == null) ? point.Extent : envelope.Union(point.Extent);
                }
            }
            return envelope;
        }

        /// <summary>Gets the extent of the collection.</summary>
        internal Envelope GetEnvelope()
        {
            // While the result is null, as for an empty list, every call recomputes it.
            if (extent == null)
            {
                extent = CalculateEnvelope();
            }
            return extent;
        }

        /// <summary>Handles the GeometryChanged event on a point in this collection.</summary>
        private void point_GeometryChanged(object sender, System.EventArgs e)
        {
            // The membership check ignores points no longer in the list. Clear raises a Reset
            // whose OldItems is null, so points removed that way stay subscribed and would
            // otherwise still raise PointChanged.
            if (sender is MapPoint && IndexOf(sender as MapPoint) >= 0)
            {
                raisePointChanged();
            }
        }

        private void PointCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove, replace or clear invalidates the cache before subscriptions are
            // updated.
            extent = null;
            if (e.OldItems != null)
            {
                foreach (MapPoint point in e.OldItems)
                {
                    if (point != null)
                    {
                        point.GeometryChanged -= (point_GeometryChanged);
                    }
                }
            }
            if (e.NewItems != null)
            {
                foreach (MapPoint point in e.NewItems)
                {
                    if (point != null)
                    {
                        point.GeometryChanged += (point_GeometryChanged);
                        if (extent != null)
                        {
                            extent = extent.Union(point.Extent);
                        }
                    }
                }
            }
        }

        internal event System.EventHandler PointChanged;

        /// <summary>Invalidates the extent and raises the PointChanged event.</summary>
        private void raisePointChanged()
        {
            extent = null;
            if (PointChanged != null)
            {
                PointChanged(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// 是否存在点
        /// </summary>
        /// <param name="pt">地图点（内含误差）</param>
        public bool IsPtInCollection(MapPoint pt)
        {
            if (pt == null)
            {
                return false;
            }

            for (int i = 0; i < this.Count; i++)
            {
                // Each axis must differ by less than 1e-7, so (1.00000005, 2) matches a stored (1,
                // 2) but (1.0000002, 2) does not. The first match ends the scan.
                if (Math.Abs(this[i].X - pt.X) < 1e-7 && Math.Abs(this[i].Y - pt.Y) < 1e-7)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
