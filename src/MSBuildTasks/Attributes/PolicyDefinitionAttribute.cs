/*
 * Property attribute that carries the metadata describing a policy: category, description,
 * optional display name and explanation, and whether the value is a bool, int or string. The
 * constructor fills every property, defaulting the type to Bool and the two optional texts to
 * empty strings.
 */
using System;

namespace Daldevel.MSBuildTasks.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    class PolicyDefinitionAttribute : Attribute
    {
        public enum PolicyType
        {
            Bool,
            Int,
            String
        }

        public PolicyDefinitionAttribute(string description, string category, PolicyType policyType = PolicyType.Bool,
            string explanation = "", string displayName = "")
        {
            Category = category;
            Description = description;
            PolicyInputType = policyType;
            Explanation = explanation;
            DisplayName = displayName;
        }

        public string Category { get; set; }

        public string Description { get; set; }

        public string DisplayName { get; set; }

        public string Explanation { get; set; }

        public PolicyType PolicyInputType { get; set; }
    }
}
