using System;
using System.IO;
using System.Text.RegularExpressions;
using VelraVel.Common.Runtime.Attributes;
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    /// <inheritdoc />
    /// <summary>
    ///     Singleton for a resource ScriptableObject derived class. Loads the instance from the Application's resources.
    /// </summary>
    /// <typeparam name="T">The derived ScriptableObject type to store in the singleton instance.</typeparam>
    public abstract class FIResourceSingleton<T> : ScriptableObject where T : ScriptableObject
    {
        public const string DefaultResourcePath = "Assets/Resources";

        // Singleton instance
        private static T _instance;

        /// <summary>
        ///     Singleton instance for this type of Singleton and its settings.
        /// </summary>
        public static T Instance
        {
            get
            {
                // Runs on every access but only loads in play mode while nothing is cached;
                // outside play mode this returns whatever is cached, null if never loaded.
                LoadAsset();
                return _instance;
            }
        }

        /// <summary>
        ///     Load the singleton asset from the Application's resources in accordance to the Resource Singleton Attribute on the
        ///     type <see cref="T" />
        /// </summary>
        private static void LoadAsset()
        {
            var settings = Attribute.GetCustomAttribute(typeof(T), typeof(ResourceSingletonAttribute)) as ResourceSingletonAttribute;

            // With an attribute whose SavePath is empty and SaveInScriptFolder is off, nothing is
            // loaded and Instance stays null.
            if (Application.isPlaying && _instance == null)
            {
                // there's no custom attribute, then we just use the script name as path and append into resources directory
                if (settings == null || settings.SaveInScriptFolder)
                {
                    // Loaded by type name from a Resources root; a miss leaves Instance null
                    // without an error.
                    _instance = Resources.Load<T>(typeof(T).Name);
                }
                else if (!string.IsNullOrEmpty(settings.SavePath))
                {
                    // we get the SavePath of the folder while conditioning it and trim away the beginning Resources folder
                    var filePath = Regex.Replace(
                        settings.SavePath,
                        @"(\w+\/)+resources\/?", string.Empty, RegexOptions.IgnoreCase
                    );

                    // custom path but we fail to find the filepath, it could be that it might only be inside the resources folder
                    if (string.IsNullOrEmpty(filePath))
                    {
                        // An empty path means the asset sits directly in Resources.
                        _instance = Resources.Load<T>(typeof(T).Name);        

                        if (_instance == null)
                        {
                            // On a custom path a missing asset throws, unlike the attribute-less
                            // branch.
                            throw new ArgumentNullException(
                                $"Couldn't load asset of type {typeof(T).Name} at path '{typeof(T).Name}'"
                            );
                        }
                    }
                    else
                    {
                        _instance = Resources.Load<T>(Path.Combine(filePath, typeof(T).Name));

                        if (_instance == null)
                        {
                            throw new ArgumentNullException(
                                $"Couldn't load asset of type {typeof(T).Name} at path '{Path.Combine(filePath, typeof(T).Name)}'"
                            );
                        }
                    }
                }
            }
        }
    }
}
