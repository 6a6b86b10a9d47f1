/*
 * Holds the resource catalogue and saves it as a text file of lines: 1 or 0 for the on-demand
 * flag, the line version 2, the entry count, then four lines per entry giving the tag, the type
 * and place as integers, and the path. DeserializeAndLoad reads back exactly that layout, so the
 * two methods must change together.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

namespace PMResources 
{

    public class PMResourcesInfo
    {
        public bool cacheOnlyOnDemand;
        public Dictionary<string, PMResource> resources;
        
        public bool Serialize(string path)
        {
            try
            {
                using (StreamWriter file = new StreamWriter(path))
                {
                    // Tag and path are written as raw lines, so the reader relies on neither
                    // containing a line break.
                    file.WriteLine(((cacheOnlyOnDemand) ? 1 : 0) + "");
                    file.WriteLine("version 2");
                    file.WriteLine((resources != null ? resources.Count : 0) + "");
                    if (resources != null)
                    {
                        foreach (string key in resources.Keys)
                        {
                            file.WriteLine(key);
                            file.WriteLine((int) resources[key].type);
                            file.WriteLine((int) resources[key].place);
                            file.WriteLine(resources[key].path);
                        }
                    }
                    
                    file.Close();
                }
                
                return true;
            }
            catch (Exception e)
            {
                // Any exception while writing is logged and reported as false.
                Debug.Log(e);
                return false;
            }
        }
        
        public bool DeserializeAndLoad(string path)
        {
            // Replaced before reading, so a failed read leaves whatever entries were read before
            // the error.
            resources = new Dictionary<string, PMResource>();

            try
            {
                using (StreamReader file = new StreamReader(path))
                {
                    string str;
                    // Read bool
                    str = file.ReadLine();
                    // Only the first character matters: a line starting with 1 sets the flag. An
                    // empty file or empty first line throws, and the method returns false.
                    if (str[0] == '1')
                        cacheOnlyOnDemand = true;
                    else
                        cacheOnlyOnDemand = false;

                    // Read version
                    str = file.ReadLine();

                    // Version 2, other versions are ignored
                    if (str == "version 2")
                    {
                        // Any other version line still returns true, with an empty catalogue.
                        str = file.ReadLine();
                        int resourcesCount = int.Parse(str); // Count of resources

                        for (int i = 0; i != resourcesCount; i++)
                        {
                            PMResource resource = new PMResource();

                            // set key
                            str = file.ReadLine();
                            string key = str;

                            // set type
                            str = file.ReadLine();
                            resource.type = (PMNResourceType) int.Parse(str);

                            // set place
                            str = file.ReadLine();
                            resource.place = (PMNResourcePlace) int.Parse(str);

                            // set path
                            str = file.ReadLine();
                            resource.path = str;

                            // A repeated tag makes Add throw, which fails the whole load.
                            resources.Add(key, resource);
                        }
                    }

                    file.Close();
                }
                
                return true;
            }
            catch (Exception e)
            {
                Debug.Log("Exception during deserialize and load " + e.Message);
                return false;
            }
        }
    }   

    /// <summary>
    /// One catalogue entry; by place, path is a Resources.Load name, a path under the resources
    /// directory, or a URL.
    /// </summary>
    public class PMResource
    {
        public PMNResourceType type;
        public PMNResourcePlace place;
        public string path;
    }
}
