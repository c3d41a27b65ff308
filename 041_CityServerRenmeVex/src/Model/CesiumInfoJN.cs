/*
 * Plain data classes for a 3D scene setup: environment, camera constraints, a starting viewpoint
 * and basemaps made of layer lists. Constructors create every nested object, so a default instance
 * can be filled in field by field without null checks.
 */
using System.Collections.Generic;

namespace CityServer.RenmeVex.Model
{
    public class EnvironmentInfo
    {
        public string atmosphere = null;
        /// <summary>
        /// By default the atmosphere is null and stars are shown.
        /// </summary>
        public bool starsEnabled = true;
    }

    public class ConstraintsInfo
    {
        public TiltInfo tilt;
        public CollisionInfo collision;
        public bool rotationEnabled = false;
        public ConstraintsInfo()
        {
            tilt = new TiltInfo();
            collision = new CollisionInfo();
        }
    }

    public class TiltInfo
    {
        /// <summary>
        /// The default tilt limit is 179.5.
        /// </summary>
        public double max = 179.5;
    }

    public class CollisionInfo
    {
        public bool enabled = false;
    }

    public class ViewpointInfo
    {
        public CameraInfo camera;
        public TargetGeometry targetGeometry;
        public ViewpointInfo()
        {
            camera = new CameraInfo();
            targetGeometry = new TargetGeometry();
        }
    }

    public class CameraInfo
    {
        public Position position;
        public double heading = 0;
        public double tilt = 0;
        public double fov = 55;
        public CameraInfo()
        {
            position = new Position();
        }
    }

    public class Position
    {
        public SpatialReferenceInfo spatialReference;
        public double x = 0;
        public double y = 0;
        public double z = 0;
        public Position()
        {
            spatialReference = new SpatialReferenceInfo();

        }
    }

    public class SpatialReferenceInfo
    {
        /// <summary>
        /// Position and TargetGeometry both default to this same wkid, so the camera point and the
        /// target extent share one spatial reference unless changed.
        /// </summary>
        public double wkid = 4526;
    }

    public class TargetGeometry
    {
        public SpatialReferenceInfo spatialReference;
        public double xmin = 0;

        public double ymin = 0;

        public double xmax = 0;

        public double ymax = 0;
        public TargetGeometry()
        {
            spatialReference = new SpatialReferenceInfo();
        }
    }

    public class Basemaps
    {
        public string id;

        public string title;

        /// <summary>
        /// Basemaps without their own thumbnail fall back to this relative image path.
        /// </summary>
        public string thumbnailUrl = "assets/images/thumbnail/thumbnail_1.jpg";

        public List<BaseLayers> baseLayers;

        public Basemaps()
        {
            this.baseLayers = new List<BaseLayers>();
        }
    }


    public class BaseLayers
    {
        public string title;

        public string icon;

        public string url;

        /// <summary>
        /// Each layer defaults to a visible, fully opaque TileLayer loaded without a proxy.
        /// </summary>
        public string layerType = "TileLayer";

        public double opacity = 1;

        public bool visible = true;

        public bool useProxy = false;

        public string proxyUrl = "";
    }

}
