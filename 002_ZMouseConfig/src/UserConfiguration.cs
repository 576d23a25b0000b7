/*
 * Owns the root profile group and moves it between three forms. Serialize writes a header line
 * "json,<format version>,<driver version>" followed by indented JSON, using settings whose binder
 * limits which type names the JSON may name. Deserialize checks that header, reads the JSON with
 * the same settings, and then relinks each action mapping under its predecessor's Children.
 * GetBytes builds the binary form: format version, then a CRC-16 of the profile bytes, then those
 * bytes. Validate resets profile jumps whose targets do not exist before validating the root
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NBit.Crc;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig
{
    public class UserConfiguration
    {
        public UserConfigurationGroupItem RootProfile { get; private set; }
        public const string UserConfigSerialisationType = "json";
        public const UInt16 BinaryFormatVersion = 2;

        /// <summary>
        /// Enums are written as camelCase names, and key codes and buttons go through custom
        /// converters. TypeNameHandling.Auto emits a $type name where the runtime type differs from
        /// the declared one, and every such name read back is checked by the binder.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings()
        {
            Converters = { new Newtonsoft.Json.Converters.StringEnumConverter(camelCaseText: true), new KeyCodeJsonConverter(), new MediaKeyCodeJsonConverter(), new ZMouseButtonJsonConverter() },
            TypeNameHandling = TypeNameHandling.Auto,
            Binder = new ConfigurationTypeBinder()
        };

        private sealed class ConfigurationTypeBinder : DefaultSerializationBinder
        {
            /// <summary>
            /// The name is resolved by the default binder first. Any type outside the allowed set
            /// throws, which aborts the whole deserialization.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = base.BindToType(assemblyName, typeName);
                if (!IsConfigurationType(type))
                {
                    throw new JsonSerializationException($"Type not allowed in configuration: {typeName}");
                }
                return type;
            }

            /// <summary>
            /// Allowed types are arrays of allowed elements, primitives and string, closed generic
            /// types from System.Collections.Generic in the core library whose arguments are all
            /// allowed (such as List&lt;Int32&gt;), and any type declared in this library's
            /// assembly.
            /// </summary>
            private static bool IsConfigurationType(Type type)
            {
                if (type.IsArray)
                {
                    return IsConfigurationType(type.GetElementType());
                }
                if (type.IsPrimitive || type == typeof(string))
                {
                    return true;
                }
                if (type.IsGenericType && !type.IsGenericTypeDefinition && type.Namespace == "System.Collections.Generic" && type.Assembly == typeof(List<>).Assembly)
                {
                    return type.GetGenericArguments().All(IsConfigurationType);
                }
                return type.Assembly == typeof(UserConfiguration).Assembly;
            }
        }

        public UserConfiguration()
        {
            // A new configuration starts with an empty root group.
            this.RootProfile = new UserConfigurationGroupItem();
        }

        public static UserConfiguration CreateDefaultUserConfiguration()
        {
            return new UserConfiguration() { RootProfile = UserConfigurationGroupItemBuilder.CreateDefaultRootUserConfigurationGroupItem() };
        }

        public UserConfiguration Clone()
        {
            return new UserConfiguration() { RootProfile = this.RootProfile.Clone() };
        }

        /// <summary>
        /// Profile bytes are materialised once because they feed both the CRC and the output. With
        /// version 2 on a little-endian machine, the stream starts 02 00, then the two CRC bytes,
        /// then the payload.
        /// </summary>
        public IEnumerable<Byte> GetBytes()
        {
            var profileBytes = RootProfile.ItemBytes().ToArray();
            var formatVersionBytes = BitConverter.GetBytes(BinaryFormatVersion);
            var payloadCrc16Bytes = BitConverter.GetBytes((UInt16)Crc16Ccitt.Compute(profileBytes));
            return formatVersionBytes.Concat(payloadCrc16Bytes).Concat(profileBytes);
        }

        public void Validate()
        {
            // Collects profile-jump actions from the mappings at three levels: the root, each
            // profile and each sub-profile. The explicit loop type casts the filtered items.
            foreach (ProfileJumpOutputActionItem item in this.RootProfile.ActionMappings
                .Concat(this.RootProfile.Groups.SelectMany(g => g.ActionMappings))
                .Concat(this.RootProfile.Groups.SelectMany(g => g.Groups).SelectMany(g => g.ActionMappings))
                .SelectMany(am => am.ActivationOutputActionItems).Where(oai => oai.TypeId == OutputActionEnums.OutputActionTypeId.ProfileJump))
            {
                var validProfileJump = true;
                // Both indices null means no jump and is left as is.
                if (item.ProfileJumpId.ProfileIndex == null && item.ProfileJumpId.SubProfileIndex == null)
                {
                    continue;
                }

                if (item.ProfileJumpId.ProfileIndex == null)
                {
                    // Without a profile index, the sub-profile index is checked against the root's
                    // profile count. With 3 profiles, 2 is kept and 3 is reset.
                    if (item.ProfileJumpId.SubProfileIndex < RootProfile.Groups.Count)
                    {
                        continue;
                    }
                    validProfileJump = false;
                }
                else if (item.ProfileJumpId.ProfileIndex >= RootProfile.Groups.Count)
                {
                    validProfileJump = false;
                }
                else if (item.ProfileJumpId.SubProfileIndex != null)
                {
                    var jumpedGroup = RootProfile.Groups[item.ProfileJumpId.ProfileIndex.Value];
                    if (item.ProfileJumpId.SubProfileIndex >= jumpedGroup.Groups.Count)
                    {
                        validProfileJump = false;
                    }
                }

                // An unreachable target has both indices cleared, which turns the action into a
                // no-profile jump.
                if (!validProfileJump)
                {
                    item.ProfileJumpId.ProfileIndex = null;
                    item.ProfileJumpId.SubProfileIndex = null;
                }
            }

            // Group validation runs after the jump targets have been fixed.
            this.RootProfile.Validate();
        }

        public static string Serialize(UserConfiguration userConfiguration, string driverCompatibilityVersion)
        {
            var userConfigJson = JsonConvert.SerializeObject(userConfiguration, Formatting.Indented, Settings);
            // For example, driver version "1.4" yields a first line of "json,2,1.4" with the JSON
            // below it.
            return $"{UserConfigSerialisationType},{BinaryFormatVersion},{driverCompatibilityVersion}\n{userConfigJson}";
        }

        public static UserConfiguration Deserialize(string json, ref string driverCompatibilityVersion)
        {
            var newLineIndex = json.IndexOf('\n');
            // A newline at position 0 or no newline at all (-1) both count as a missing header.
            if (newLineIndex < 1)
            {
                throw new UserConfigTypeException("Header of configuration missing");
            }
            // Fields are trimmed and lowercased, so the driver version returned is lowercase too.
            var header = json.Substring(0, newLineIndex).Split(',').Select(s => s.Trim().ToLower()).ToArray();
            if (header.Length < 2)
            {
                throw new UserConfigTypeException("Header of configuration corrupted");
            }
            if (header[0] != UserConfigSerialisationType)
            {
                throw new UserConfigTypeException($"Header of configuration shows type not supported by this driver:{header[0]}");
            }
            // Older or equal format versions are accepted. A non-numeric field makes UInt16.Parse
            // throw a FormatException.
            if (UInt16.Parse(header[1]) > BinaryFormatVersion)
            {
                throw new UserConfigVersionException($"Header of configuration shows version too high for this driver:{header[1]}");
            }
            // Without a third field, the caller's driverCompatibilityVersion is left unchanged.
            if (header.Length > 2)
            {
                driverCompatibilityVersion = header[2];
            }

            var userConfig = JsonConvert.DeserializeObject<UserConfiguration>(json.Substring(newLineIndex + 1), Settings);

            // Relinking covers the same three levels that Validate walks: root, profiles and
            // sub-profiles.
            AssignPredecessors(userConfig.RootProfile);

            foreach (var profile in userConfig.RootProfile.Groups)
            {
                AssignPredecessors(profile);

                foreach (var subProfile in profile.Groups)
                {
                    AssignPredecessors(subProfile);
                }
            }

            return userConfig;
        }

        private static void AssignPredecessors(UserConfigurationGroupItem userConfigurationGroupItem)
        {
            // Iterates over a snapshot list. First throws when no mapping in the same group has
            // the predecessor's Id.
            foreach (var actionMapping in userConfigurationGroupItem.ActionMappings.ToList())
            {
                if (actionMapping.Predecessor != null)
                {
                    userConfigurationGroupItem.ActionMappings.First(am => am.Id == actionMapping.Predecessor.Id).Children.Add(actionMapping);
                }
            }
        }
    }
}
