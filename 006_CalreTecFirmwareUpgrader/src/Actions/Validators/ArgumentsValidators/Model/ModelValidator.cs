/*
 * Checks that model type and model version are given together or not at all. Blank or
 * whitespace-only values count as missing.
 */
using System.ComponentModel.DataAnnotations;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.Validation;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Model
{
        internal class ModelValidator : IModelValidator
        {
            public ValidationResult Validate(IHasModelOptions options)
            {
                // Both missing is allowed and means no model change was requested.
                if (ModelTypeIsMissing(options.ModelType) && ModelVersionIsMissing(options.ModelVersion))
                {
                    return ValidationResult.Success;
                }

                // A version without a type fails.
                if (ModelTypeIsMissing(options.ModelType) && !ModelVersionIsMissing(options.ModelVersion))
                {
                    return new ValidationResult("Model type is missing.");
                }

                // Reached only when the type is present, so this is the type-without-version case.
                if (ModelVersionIsMissing(options.ModelVersion))
                {
                    return new ValidationResult("Model version is missing.");
                }

                return ValidationResult.Success;
            }

            private static bool ModelTypeIsMissing(string modelType)
            {
                return string.IsNullOrWhiteSpace(modelType);
            }

            private static bool ModelVersionIsMissing(string modelVersion)
            {
                return string.IsNullOrWhiteSpace(modelVersion);
            }
        }
}
