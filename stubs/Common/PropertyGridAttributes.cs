// Stand-in for the property-grid attributes of torneTec.Visualization,
// torneTec.Visualization.PropertyGrid and torneTec.Common.PropertyGrid. The localizable ones read
// their text from the named resources (falling back to the id) and derive from the standard
// System.ComponentModel attributes, so a standard PropertyGrid shows them; the others only take
// their values, which nothing here reads.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace torneTec.Visualization
{
    /// <summary>The help page of a property.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class HelpIDAttribute : Attribute
    {
        public HelpIDAttribute(int helpId)
        {
        }
    }
}

namespace torneTec.Visualization.PropertyGrid
{
    /// <summary>Looks up resource texts: ResourceManager(baseName, assembly).GetString(id), else the id.</summary>
    internal static class ResourceText
    {
        private static readonly Dictionary<string, ResourceManager> managers = new Dictionary<string, ResourceManager>();

        public static string Get(string id, string baseName, string assemblyName)
        {
            try
            {
                ResourceManager manager;
                lock (managers)
                {
                    string key = baseName + ", " + assemblyName;
                    if (!managers.TryGetValue(key, out manager))
                    {
                        manager = new ResourceManager(baseName, Assembly.Load(assemblyName));
                        managers.Add(key, manager);
                    }
                }
                return manager.GetString(id) ?? id;
            }
            catch (Exception)
            {
                return id;
            }
        }
    }

    public class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string id, baseName, assembly;

        public LocalizableDisplayNameAttribute(string id, string baseName, string assembly)
            : base(id)
        {
            this.id = id;
            this.baseName = baseName;
            this.assembly = assembly;
        }

        public override string DisplayName
        {
            get { return ResourceText.Get(id, baseName, assembly); }
        }
    }

    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        private readonly string id, baseName, assembly;

        public LocalizableDescriptionAttribute(string id, string baseName, string assembly)
            : base(id)
        {
            this.id = id;
            this.baseName = baseName;
            this.assembly = assembly;
        }

        public override string Description
        {
            get { return ResourceText.Get(id, baseName, assembly); }
        }
    }

    /// <summary>A category whose name is a resource id; the order sorts the categories in the host's grid.</summary>
    public class LocalizableCategoryAttribute : CategoryAttribute
    {
        private readonly string baseName, assembly;

        public LocalizableCategoryAttribute(string id, string baseName, string assembly, int order)
            : base(id)
        {
            this.baseName = baseName;
            this.assembly = assembly;
        }

        protected override string GetLocalizedString(string value)
        {
            return ResourceText.Get(value, baseName, assembly);
        }
    }

    /// <summary>The position of a property within its category.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class SortOrderAttribute : Attribute
    {
        public SortOrderAttribute(int order)
        {
        }
    }

    /// <summary>The unit shown after the value.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class UnitAttribute : Attribute
    {
        public UnitAttribute(string unit)
        {
        }
    }

    /// <summary>The four settings of the spin button of a number, in the order written.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class SpinButtonIncrementAttribute : Attribute
    {
        public SpinButtonIncrementAttribute(double value1, double value2, double value3, double value4)
        {
        }
    }

    /// <summary>The row is active only while the named sibling property has the given value.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DependencyInvokeBindingAttribute : Attribute
    {
        public DependencyInvokeBindingAttribute(string propertyName, bool value)
        {
        }
    }

    /// <summary>The class that draws the value cell.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class OwnerDrawCellAttribute : Attribute
    {
        public OwnerDrawCellAttribute(Type cellType)
        {
        }
    }

    /// <summary>The class of the control that edits the value cell.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class EditControlCellAttribute : Attribute
    {
        public EditControlCellAttribute(Type cellType)
        {
        }
    }
}

namespace torneTec.Common.PropertyGrid
{
    /// <summary>The text of an enum value, read from the named resources (else the id).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizableEnumDescriptionAttribute : DescriptionAttribute
    {
        private readonly string id, baseName, assembly;

        public LocalizableEnumDescriptionAttribute(string resourceId, string resourceBaseName, string assemblyName)
            : base(resourceId)
        {
            id = resourceId;
            baseName = resourceBaseName;
            assembly = assemblyName;
        }

        public override string Description
        {
            get { return torneTec.Visualization.PropertyGrid.ResourceText.Get(id, baseName, assembly); }
        }
    }
}
