/*
 * Checks how channel values follow unit changes: ranges and variables convert their numbers to a
 * new unit, refuse a unit of another kind or too many digits, pressure values move by the given
 * atmosphere between gauge and absolute, and each standard scale function's inverse gives back its
 * input.
 */
using BRILERO.Module.Common;
using BRILERO.Module.Functions;
using SelreFen.Application.Core;
using Xunit;

namespace BRILERO.Tests.Model
{
    /// <summary>
    /// Units as the ranges, process values and scale functions of the channels use them.
    /// </summary>
    public class ScaleAndUnitTests
    {
        [Fact]
        public void RangeUnitChangeConvertsTheBounds()
        {
            TRange range = new TRange(5, 0, 100, TemperatureUnit.C, "");
            Assert.True(range.SetUnit(TemperatureUnit.F));
            // 0 to 100 °C becomes 32 to 212 °F (F = C × 9/5 + 32); the third argument is the
            // decimal places compared.
            Assert.Equal(32, range.LRV, 9);
            Assert.Equal(212, range.URV, 9);
            Assert.Same(TemperatureUnit.F, Units.GetUnitById(range.Unit.Id));
            // An id that no unit has gives null.
            Assert.Null(Units.GetUnitById(4711));
        }

        [Fact]
        public void RangeRefusesAUnitOfAnotherKindOrTooManyDigits()
        {
            TRange range = new TRange(5, 0, 100, TemperatureUnit.C, "");
            Assert.False(TRange.SetUnit(range, PressureUnit.kPa));
            Assert.False(TRange.SetDigits(range, TRange.DIGITS_LIMIT + 1));
            // A refused change leaves the range as it was: still °C with 5 digits.
            Assert.Same(TemperatureUnit.C, range.Unit);
            Assert.Equal(5, range.Digits);
        }

        [Fact]
        public void VarUnitChangeConvertsTheValue()
        {
            TVar var = new TVar(TemperatureUnit.C, 6, 2);
            // The value given in K is stored in the variable's own unit: 373.15 K is 100 °C.
            var.SetValue(373.15, TemperatureUnit.K);
            Assert.Equal(100, var.Value, 9);
            // The unit change converts the held value as well (100 °C to 212 °F) and takes the new
            // decimals.
            TVar.SetUnit(var, TemperatureUnit.F, 6, 1);
            Assert.Equal(212, var.Value, 9);
            Assert.Equal(1, var.Decimals);
        }

        [Fact]
        public void PressureTypeChangeMovesRangeAndValueByTheAtmosphere()
        {
            TPressureRange inner = new TPressureRange(6, 0, 200, PressureUnit.kPa, "", PressureType.Gauge);
            TPressureRange shown = new TPressureRange(inner);
            // The 0 to 200 kPa gauge range, shown in bar as absolute, is expected at 1 to 3 bar.
            shown.SetPUnitAndPType(PressureUnit.bar, PressureType.Absolute, inner);
            Assert.Equal(1, shown.LRV, 9);
            Assert.Equal(3, shown.URV, 9);
            Assert.Equal("bar.a", shown.UnitName);

            TPressureVar var = new TPressureVar(shown);
            // 50 kPa gauge plus a 101.3 kPa atmosphere is 151.3 kPa absolute, which is 1.513 bar.
            TPressureVar.SetTypeAndValue(var, 50, PressureUnit.kPa, PressureType.Gauge, 101.3f);
            Assert.Equal(1.513, var.Value, 4);
            // Back to gauge, the same 101.3 kPa is taken off: 0.5 bar.
            var.SetPType(PressureType.Gauge, 101.3f);
            Assert.Equal(0.5, var.Value, 4);
        }

        [Theory]
        [InlineData(XferFunType.Linear)]
        [InlineData(XferFunType.SquareRoot)]
        [InlineData(XferFunType.Square)]
        [InlineData(XferFunType.Pow3SquareRoot)]
        [InlineData(XferFunType.Pow5SquareRoot)]
        public void ScaleFunctionAndItsInverseMeet(XferFunType type)
        {
            // Input 4 to 20 mV maps to 0 to 100 %; with Linear, 12 mV is halfway, so 50 %.
            TStandardXferFunction f = new TStandardXferFunction(type,
                new TRange(5, 4, 20, ElectricUnit.mV, ""), new TRange(5, 0, 100, new TextualUnit("%"), ""));
            double output = f.GetNominalOutput(12);
            Assert.Equal(12, f.GetNominalInput(output), 9);
            // Below the input range the curve is mirrored about its lower end.
            Assert.Equal(2, f.GetNominalInput(f.GetNominalOutput(2)), 9);
            if (type == XferFunType.Linear) Assert.Equal(50, output, 9);
        }
    }
}
