/*
 * Data holders for posts and their waypoints: a PostWayPoint pairs an optional post number with a
 * list of WayPoint ids, which starts out empty.
 */
using PWLicenceService.Apis;
using System.Collections.Generic;
using Utils.API;
using WorkEntities;

namespace PWLicenceService.Models
{
    public class PostWayPoint
    {
        public PostWayPoint()
        {
            this.WayPoints = new List<WayPoint>();
        }

        public int? Post { get; set; }
        public List<WayPoint> WayPoints { get; set; }
    }

    public class WayPoint
    {
        public int Id { get; set; }
        public WayPoint()
        { }
    }

    /// <summary>
    /// Groups several PostWayPoint entries together with a public NextInsert counter.
    /// </summary>
    internal class PostWayPointConfig
    {
        public int NextInsert;

        public List<PostWayPoint> PostWayPoints { get; set; }
        public PostWayPointConfig()
        {

        }
    }
}
