// Stand-in for ReactiveUI.Fody, which no registry here serves: the [Reactive] attribute, and a Fody weaver
// that makes the setter of each [Reactive] auto-property of a ReactiveObject subclass raise the change.
using System;
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }
}

public class ModuleWeaver : BaseModuleWeaver
{
    public override IEnumerable<string> GetAssembliesForScanning() => new[] { "ReactiveUI" };

    public override void Execute()
    {
        var raise = ModuleDefinition.ImportReference(FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions")
            .Methods.Single(m => m.Name == "RaiseAndSetIfChanged"));
        foreach (var type in ModuleDefinition.GetTypes().Where(IsReactiveObject))
        {
            // Only [Reactive] is woven here, whereas ReactiveUI.Fody also weaves
            // [ObservableAsProperty]. Properties are matched by attribute name alone.
            foreach (var property in type.Properties.Where(p => p.CustomAttributes.Any(a => a.AttributeType.Name == "ReactiveAttribute")))
            {
                var call = new GenericInstanceMethod(raise);
                call.GenericArguments.Add(type);
                call.GenericArguments.Add(property.PropertyType);
                var il = property.SetMethod.Body.Instructions;
                il.Clear();
                il.Add(Instruction.Create(OpCodes.Ldarg_0));
                il.Add(Instruction.Create(OpCodes.Ldarg_0));
                il.Add(Instruction.Create(OpCodes.Ldflda, type.Fields.Single(f => f.Name == $"<{property.Name}>k__BackingField")));
                il.Add(Instruction.Create(OpCodes.Ldarg_1));
                il.Add(Instruction.Create(OpCodes.Ldstr, property.Name));
                il.Add(Instruction.Create(OpCodes.Call, call));
                il.Add(Instruction.Create(OpCodes.Pop));
                il.Add(Instruction.Create(OpCodes.Ret));
            }
        }
    }

    private static bool IsReactiveObject(TypeDefinition type)
    {
        for (var baseType = type.BaseType; baseType != null; baseType = baseType.Resolve().BaseType)
        {
            if (baseType.FullName == "ReactiveUI.ReactiveObject")
            {
                return true;
            }
        }

        return false;
    }
}
