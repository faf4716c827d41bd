/*
 * Validator contracts that take zero to six inputs and return a DataAnnotations ValidationResult,
 * where ValidationResult.Success means the input passed. The contravariant type parameters let a
 * validator for a base type be used where one for a derived type is expected.
 */
using System.ComponentModel.DataAnnotations;

namespace CalreTec.Validation
{
    public interface IValidator
    {
        ValidationResult Validate();
    }

    public interface IValidator<in T1>
    {
        ValidationResult Validate(T1 value);
    }

    public interface IValidator<in T1, in T2>
    {
        ValidationResult Validate(T1 value1, T2 value2);
    }

    public interface IValidator<in T1, in T2, in T3>
    {
        ValidationResult Validate(T1 value1, T2 value2, T3 value3);
    }

    public interface IValidator<in T1, in T2, in T3, in T4>
    {
        ValidationResult Validate(T1 value1, T2 value2, T3 value3, T4 value4);
    }

    public interface IValidator<in T1, in T2, in T3, in T4, in T5>
    {
        ValidationResult Validate(T1 value1, T2 value2, T3 value3, T4 value4, T5 value5);
    }


    public interface IValidator<in T1, in T2, in T3, in T4, in T5, in T6>
    {
        ValidationResult Validate(T1 value1, T2 value2, T3 value3, T4 value4, T5 value5, T6 value6);
    }
}
