/*
 * Keeps post way points in a JSON file, loaded once into memory by a lazily created single
 * instance. Lookups work on the in-memory data, and each change rewrites the whole file through
 * Save. NextInsert is stored in the file, so numbering continues across restarts.
 */
using Newtonsoft.Json;
using PWLicenceService.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PWLicenceService.Apis
{
    public class JSONPostWayPointApi
    {
        private static JSONPostWayPointApi _Instance;

        private string _Path;

        private PostWayPointConfig _Data;

        public static JSONPostWayPointApi Get()
        {
            if (_Instance == null)
            {
                _Instance = new JSONPostWayPointApi();
                _Instance.InitFile();
            }

            return _Instance;
        }

        private JSONPostWayPointApi()
        {
        }

        private void InitFile()
        {
            // The relative path resolves against the process's current directory.
            this._Path = @"./PostWayPoint.json";
            if (!File.Exists(_Path))
            {
                using (StreamWriter file = File.CreateText(_Path))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.Formatting = Formatting.Indented;
                    // A first run writes an empty list that starts numbering at 1, so the read
                    // below always finds a file.
                    serializer.Serialize(file, new PostWayPointConfig()
                    {
                        PostWayPoints = new List<PostWayPoint>(),
                        NextInsert = 1
                    });
                }
            }

            this._Data = JsonConvert.DeserializeObject<PostWayPointConfig>(File.ReadAllText(_Path));
        }

        /// <summary>
        /// Returns the stored entry for key. A null or unknown key instead creates a new entry with
        /// the next number, not with the key itself: NextInsert 3 and key 7 yield Post 3 and
        /// NextInsert 4.
        /// </summary>
        public PostWayPoint GetPostWayPoint(int? key)
        {
            PostWayPoint postWayPoint;
            if (key != null)
            {
                postWayPoint = _Data.PostWayPoints.FirstOrDefault(w => w.Post == key);
                if (postWayPoint == null)
                    postWayPoint = SaveData();
                else
                {
                    return postWayPoint;
                }
            }
            else
                postWayPoint = SaveData();

            return postWayPoint;
        }

        /// <summary>
        /// Appends a new entry numbered NextInsert, advances the counter and writes the file at
        /// once.
        /// </summary>
        private PostWayPoint SaveData()
        {
            var newPWP = new PostWayPoint {Post = _Data.NextInsert};
            if (newPWP.Post > _Data.NextInsert)
                _Data.NextInsert += (int) newPWP.Post;
            else
                _Data.NextInsert++;
            _Data.PostWayPoints.Add(newPWP);
            Save();
            return newPWP;
        }

        public PostWayPoint WayPoints(int? key)
        {
            // Returns null when no entry has that number, and nothing is created.
            var result = this._Data.PostWayPoints.FirstOrDefault(w => w.Post == key);

            return result;
        }

        public bool SetPostWayPoint(PostWayPoint postWayPoint)
        {
            try
            {
                // Only WayPoints is copied onto the stored entry. An unknown Post makes p null,
                // which lands in the catch and returns false.
                var p = this._Data.PostWayPoints.FirstOrDefault(w => w.Post == postWayPoint.Post);

                p.WayPoints = postWayPoint.WayPoints;

                this.Save();

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }
        }

        public void Save()
        {
            // CreateText truncates the file, so the whole list is rewritten on every save.
            using (StreamWriter file = File.CreateText(_Path))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Formatting = Formatting.Indented;
                serializer.Serialize(file, _Data);
            }
        }
    }
}
