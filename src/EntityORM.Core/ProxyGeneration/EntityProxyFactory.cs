/*
 * Produces, for each entity type, a runtime subclass whose overridden property accessors call
 * base-class hooks. Before each get it calls OnLazyLoading, and before each set it calls the base
 * method named by the decoded string, each only when the matching Config switch is on. The result
 * is cached per entity type, and the entity type itself is cached when no subclass is built.
 * CreateProxy instantiates that cached type and sets its state and a fresh changed-properties list
 * through reflection. Each generated type lives in its own run-only dynamic assembly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using EntityORM.Core;

namespace ProxyGeneration
{
    internal class EntityProxyFactory
    {
        public const string EntityStateKey = "EntityState";
        public const string ChangedPropertiesKey = "ChangedProperties";
        public const string PendingLazyLoadingKey = "PendingLazyLoadingProperties";
        private const string ProxyAssemblyName = "ObjectServerProxies";
        private const string ProxyModuleName = "Proxies";
        private const string LazyLoadingMethodName = "OnLazyLoading";
        private const string PropertyChangedMethodName = "OnPropertyChanged";
        /// <summary>
        /// Maps each requested entity type to the type that is instantiated for it, either a
        /// generated subclass or the entity type itself. Entries are never removed, so Config
        /// values read at first request stay in effect for that type.
        /// </summary>
        private static Dictionary<Type, Type> proxyTypes;

        public EntityProxyFactory()
        {
        }

        static EntityProxyFactory()
        {
            proxyTypes = new Dictionary<Type, Type>();
        }

        /// <summary>
        /// Activator needs a public parameterless constructor on the resolved type, and the
        /// generated subclass always has one. Both properties are set by the names from the decoded
        /// strings, so even an entity returned unproxied must declare them, or GetProperty yields
        /// null and SetValue throws NullReferenceException.
        /// </summary>
        public static object CreateProxy(Type entityType, EntityState state)
        {
            object proxy = Activator.CreateInstance(GetProxyType(entityType));
            SetEntityState(proxy, state);
            // Each instance gets its own empty list, replacing whatever the constructor assigned,
            // so tracking starts with no recorded changes.
            proxy.GetType().GetProperty(TextHelpers.DecodeBase64("QwBoAGEAbgBnAGUAZABQAHIAbwBwAGUAcgB0AGkAZQBzAA==")).SetValue(proxy, new List<ChangedProperty>(), null);
            return proxy;
        }

        public static void SetEntityState(object entity, EntityState state)
        {
            entity.GetType().GetProperty(TextHelpers.DecodeBase64("RQBuAHQAaQB0AHkAUwB0AGEAdABlAA==")).SetValue(entity, state, null);
        }

        public static Type GetProxyType(Type entityType)
        {
            if (proxyTypes.ContainsKey(entityType))
            {
                return proxyTypes[entityType];
            }

            // No subclass is built when both switches are off, or when the type is sealed or
            // nested. The type itself is cached, so later calls return it without re-checking.
            if (!(EntityORM.Core.Config.AutomaticLazyLoading || EntityORM.Core.Config.AutomaticMarkChanged) || entityType.IsSealed || entityType.IsNested)
            {
                proxyTypes.Add(entityType, entityType);
                return entityType;
            }

            // A separate in-memory assembly is created for every proxied type, usable only for
            // running within this process.
            AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(TextHelpers.DecodeBase64("TwBiAGoAZQBjAHQAUwBlAHIAdgBlAHIAUAByAG8AeABpAGUAcwA=")), AssemblyBuilderAccess.Run);
            // The proxy derives from the entity and takes its full name, so Type.FullName is
            // identical for both.
            TypeBuilder typeBuilder = assemblyBuilder.DefineDynamicModule(TextHelpers.DecodeBase64("UAByAG8AeABpAGUAcwA=")).DefineType(entityType.FullName, TypeAttributes.Public | TypeAttributes.Class | TypeAttributes.AutoClass | TypeAttributes.AnsiClass | TypeAttributes.BeforeFieldInit, entityType);

            // The emitted constructor only calls the entity's public parameterless constructor, so
            // the entity must provide one.
            ILGenerator iLGenerator = typeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new Type[0]).GetILGenerator();
            iLGenerator.Emit(OpCodes.Ldarg_0);
            iLGenerator.Emit(OpCodes.Call, entityType.GetConstructor(new Type[0]));
            iLGenerator.Emit(OpCodes.Ret);

            foreach (PropertyInfo propertyInfo in entityType.GetProperties())
            {
                // Only public properties with a public virtual setter and no NotExists attribute
                // are overridden. Read-only or non-virtual properties keep their base behavior.
                if (!propertyInfo.IsDefined(typeof(NotExistsAttribute), false) && propertyInfo.GetSetMethod() != null && propertyInfo.GetSetMethod().IsVirtual)
                {
                    DefineGetter(typeBuilder, entityType, propertyInfo);
                    DefineSetter(typeBuilder, entityType, propertyInfo);
                }
            }

            Type type = typeBuilder.CreateType();
            proxyTypes.Add(entityType, type);
            return type;
        }

        /// <summary>
        /// Emits nothing when AutomaticLazyLoading is off, leaving the base getter in place.
        /// Defining get_Name as Virtual without NewSlot overrides the base accessor by name and
        /// signature.
        /// </summary>
        private static void DefineGetter(TypeBuilder typeBuilder, Type baseType, PropertyInfo property)
        {
            if (EntityORM.Core.Config.AutomaticLazyLoading)
            {
                ILGenerator iLGenerator = typeBuilder.DefineMethod("get_" + property.Name, MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.SpecialName, property.PropertyType, null).GetILGenerator();
                iLGenerator.Emit(OpCodes.Ldarg_0);
                iLGenerator.Emit(OpCodes.Ldstr, property.Name);
                iLGenerator.Emit(OpCodes.Call, baseType.GetMethod(LazyLoadingMethodName, BindingFlags.Instance | BindingFlags.Public));
                iLGenerator.Emit(OpCodes.Ldarg_0);
                // Call rather than callvirt runs the base getter's body directly, so the override
                // does not recurse into itself.
                iLGenerator.Emit(OpCodes.Call, property.GetGetMethod());
                iLGenerator.Emit(OpCodes.Ret);
            }
        }

        /// <summary>
        /// Emits nothing when AutomaticMarkChanged is off. Otherwise the hook receives the property
        /// name before the base setter runs, so at hook time the property still holds its old
        /// value.
        /// </summary>
        private static void DefineSetter(TypeBuilder typeBuilder, Type baseType, PropertyInfo property)
        {
            if (EntityORM.Core.Config.AutomaticMarkChanged)
            {
                ILGenerator iLGenerator = typeBuilder.DefineMethod("set_" + property.Name, MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.SpecialName, typeof(void), new Type[]
                {
					property.PropertyType
				}).GetILGenerator();
                iLGenerator.Emit(OpCodes.Ldarg_0);
                iLGenerator.Emit(OpCodes.Ldstr, property.Name);
                iLGenerator.Emit(OpCodes.Call, baseType.GetMethod(TextHelpers.DecodeBase64("TwBuAFAAcgBvAHAAZQByAHQAeQBDAGgAYQBuAGcAZQBkAA=="), BindingFlags.Instance | BindingFlags.Public));
                iLGenerator.Emit(OpCodes.Ldarg_0);
                iLGenerator.Emit(OpCodes.Ldarg_1);
                iLGenerator.Emit(OpCodes.Call, property.GetSetMethod());
                iLGenerator.Emit(OpCodes.Ret);
            }
        }
    }
}
