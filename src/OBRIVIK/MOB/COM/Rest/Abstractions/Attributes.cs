using System;

namespace OBRIVIK.MOB.COM.Rest.Abstractions
{
    /// <summary>
    /// Marks a request property that is sent outside the body under Name.
    /// </summary>
    public abstract class BaseAttribute : Attribute
    {
        protected BaseAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// The property is sent as the header Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RestHeaderAttribute : BaseAttribute
    {
        public RestHeaderAttribute(string name) : base(name)
        {
        }
    }

    /// <summary>
    /// The property is sent as the query parameter Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RestParameterAttribute : BaseAttribute
    {
        public RestParameterAttribute(string name) : base(name)
        {
        }
    }

    /// <summary>
    /// The property must not be null when the request is sent.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RestRequiredAttribute : Attribute
    {
    }
}
