/*
 * YamlDotNet converter that reads a YAML sequence of three-key mappings into ParameterReference
 * objects. The target type decides the return: the whole list, or exactly one item. Each entry's
 * parameter text is parsed by regex and its type by enum name, and an entry failing either throws
 * InvalidDataException. Writing is not supported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using YamlDotNet.Core;
using YamlDotNet.Core.Events;
using YamlDotNet.Serialization;

namespace FenveZa.DeviceSupport.Diagnostics.Yaml
{
	/// <summary>
	/// Converts Parameter Reference to and from YAML. Expected format:
	/// 
	/// parameters:
    ///   - type: Modify
    ///     caption: Motor poles
    ///     parameter: 5.12 # or #5.12 or P5.12 or Pr5.12
	/// </summary>
	internal sealed class ParameterReferenceYamlTypeConverter : IYamlTypeConverter
	{
		public bool Accepts(Type type)
		{
			return type == typeof(List<ParameterReference>) || type == typeof(ParameterReference);
		}

		public object ReadYaml(IParser parser, Type type, ObjectDeserializer objectDeserializer)
		{
			var references = new List<ParameterReference>();

			parser.Consume<SequenceStart>();

			while (!parser.TryConsume(out SequenceEnd _))
			{
				// Keys are consumed by position, not name, so each mapping must list type, caption
				// and parameter in that order with scalar values.
				parser.Consume<MappingStart>();
				parser.Consume<Scalar>();
				var refTypeStr = parser.Consume<Scalar>().Value;
				parser.Consume<Scalar>();
				var refCaption = parser.Consume<Scalar>().Value;
				parser.Consume<Scalar>();
				var refParStr = parser.Consume<Scalar>().Value;
				parser.Consume<MappingEnd>();

				// The P, Pr or # prefix is optional and the pattern is unanchored: Pr5.12 gives
				// numbers 5 and 12, while OptionSetup.3 gives -1 and 3 with the OptionSetup slot
				// menu.
				var match = Regex.Match(refParStr, @"(?:P|Pr|#)?(\d+|OptionSetup|OptionApplication)\.(\d+)");
				if (match.Success && Enum.TryParse(refTypeStr, out ParameterReferenceType refType))
				{
					ParameterReference reference;

					if (match.Groups[1].Value == "OptionSetup")
					{
						reference = new ParameterReference(-1, int.Parse(match.Groups[2].Value), refCaption, refType, ParameterReferenceSlotMenuType.OptionSetup);
					}
					else if (match.Groups[1].Value == "OptionApplication")
					{
						reference = new ParameterReference(-1, int.Parse(match.Groups[2].Value), refCaption, refType, ParameterReferenceSlotMenuType.OptionApplication);
					}
					else
					{
						reference = new ParameterReference(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), refCaption, refType);
					}

					references.Add(reference);
				}
				else
				{
					throw new InvalidDataException("Invalid YAML data");
				}
			}

			// A single ParameterReference target needs exactly one entry; zero or several throw.
			if (type == typeof(List<ParameterReference>))
			{
				return references;
			}
			else if (type == typeof(ParameterReference))
			{
				if (references.Count == 1)
				{					
					return references.First();
				}
				else if (references.Count == 0)
				{
					throw new InvalidDataException("Invalid YAML data - no parameters found");
                }
				else
				{
					throw new InvalidDataException("Invalid YAML data - too many parameters found");
                }
			}

			throw new InvalidDataException("Invalid YAML data");
		}

		public void WriteYaml(IEmitter emitter, object value, Type type, ObjectSerializer objectSerializer)
		{
			throw new NotImplementedException();
		}
	}
}
