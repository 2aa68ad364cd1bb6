/*
 * Json.NET resolver that keeps each property's normal contract but switches off its serialization
 * when the member carries a BaseAttribute.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OBRIVIK.MOB.COM.Rest.Abstractions;

namespace OBRIVIK.MOB.COM.Rest.Helpers
{
    /// <summary>
    /// Leaves header and query parameter properties out of the JSON body.
    /// </summary>
    public class ShouldSerializeContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            // Any attribute type derived from BaseAttribute matches, and inherit: true also checks
            // inherited declarations.
            if (member.GetCustomAttribute<BaseAttribute>(true) != null)
            {
                // This replaces any ShouldSerialize the base resolver set, so the member is never
                // written. Reading JSON into it is unaffected.
                property.ShouldSerialize = _ => false;
            }

            return property;
        }
    }
}
