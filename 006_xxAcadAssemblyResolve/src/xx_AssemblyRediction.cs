/*
 * Keeps, for one dll name, a table of version redirects and decides whether a requested version
 * may be served by a version found on disk. The constructor expands a single old version or a
 * "min-max" range into one Major.Minor.0.0 key per minor number. Each key maps to a target version
 * or to null. CheckAssembly walks that table once the name matches, ignoring case. Only Major and
 * Minor ever take part in matching; build and revision are dropped.
 */
using System;
using System.Collections.Generic;

namespace xx_AcadAssemblyResolve
{
    public class xx_AssemblyRediction
    {
        string m_name;
        /// <summary>
        /// A null value means any found version with the key's major and a minor at least the key's
        /// minor is acceptable.
        /// </summary>
        Dictionary<Version, Version> m_redirections;

        //Redirect old version of the given dlls in range from_version-to_version to the new_version
        public xx_AssemblyRediction(string dll, string old_versions, string new_version)
        {
            m_name = dll;
            m_redirections = new Dictionary<Version, Version>();

            Version new_Version = null;
            if (!string.IsNullOrEmpty(new_version))
            {
                new_Version = new Version(new_version);
            }

            // split[0] is always parsed, so an empty or malformed string throws here; a string
            // with more than two parts adds no entries.
            string[] split = old_versions.Split('-');
            if (split != null)
            {
                Version min_Version = new Version(split[0]);

                if (split.Length == 1)
                {
                    //Add redirection version range
                    if (new_Version == null)
                    {
                        m_redirections.Add(min_Version, new_Version);
                    }
                    else
                    {
                        for (int minor_ver = min_Version.Minor; minor_ver <= new_Version.Minor; minor_ver++)
                        {
                            Version add_ver = new Version(min_Version.Major, minor_ver, 0, 0);
                            m_redirections.Add(add_ver, new_Version);
                        }
                    }
                }
                else if (split.Length == 2)
                {
                    Version max_Version = new Version(split[1]);
                    if (min_Version.Major == max_Version.Major)
                    {
                        //Add redirection version range
                        for (int minor_ver = min_Version.Minor; minor_ver <= max_Version.Minor; minor_ver++)
                        {
                            Version add_ver = new Version(min_Version.Major, minor_ver, 0, 0);
                            m_redirections.Add(add_ver, new_Version);
                        }
                    }
                }
            }
        }

        public bool CheckAssembly(string dll, string old_version, string new_version)
        {
            bool isReditected = false;

            //Compare dll name
            if (string.Compare(m_name, dll, true) == 0)
            {
                Version new_Version = new Version(new_version);
                Version old_Version = new Version(old_version);

                //Compare redirection version ranges
                foreach(var redict in m_redirections)
                {
                    Version redirect_version = redict.Value;
                    if (redirect_version == null)
                    {
                        if ((redict.Key.Major != new_Version.Major) || (redict.Key.Minor > new_Version.Minor))
                        {
                            continue;
                        }
                        isReditected = true;
                        break;
                    }
                    else
                    {
                        if ((redict.Key.Major == old_Version.Major) && (redict.Key.Minor == old_Version.Minor) && (redirect_version.Major == new_Version.Major) && (redirect_version.Minor == new_Version.Minor))
                        {
                            isReditected = true;
                            break;
                        }
                    }
                }
            }
            return isReditected;
        }
    }
}
