/*
 * Checks that the Evaluater reads conditions against values from a form and a param list, and that
 * its static helpers convert reals and complex pairs into a target unit. Make builds the shared
 * XML fixture for the condition tests.
 */
using System;
using System.Collections;
using System.Xml;
using XmlProperty;
using Xunit;

public class EvaluaterTests
{
    static Evaluater Make()
    {
        var doc = new XmlDocument();
        // Flag's value sits only on the form, while Len's sits only in the paramlist, with a unit.
        doc.LoadXml("<root><form><category><parameter name='Flag' type='Boolean' value='true'/><parameter name='Len' type='Real'/></category></form>" +
                    "<paramlist><param name='Len' value='2.5 [mm]'/><param name='N' value='3'/><param name='Log' value='.FALSE.'/></paramlist></root>");
        var data = new ArrayList(); foreach (XmlNode n in doc.SelectNodes("//param")) data.Add(n);
        return new Evaluater((XmlElement)doc.SelectSingleNode("//form"), data);
    }

    [Fact]
    public void ConditionsReadTheParameterValues()
    {
        using (var eval = Make())
        {
            // Names match whatever their case; Len reads as 2.5, so both bounds hold.
            Assert.True(eval.Evaluate("len > 2 && LEN < 2.6"));
            Assert.True(eval.Evaluate("N == 3 && Flag"));
            // Log is .FALSE. and N >= 3 holds, so both sides of the || are false.
            Assert.False(eval.Evaluate("Log || !(N >= 3)"));
            Assert.True(eval.Evaluate("N * 2 - 1 == 5 && .true. != false"));
            Assert.True(eval.Evaluate("N"));
        }
    }

    [Fact]
    public void UnknownNamesAndBadSyntaxThrow()
    {
        using (var eval = Make())
        {
            Assert.Throws<ArgumentException>(() => eval.Evaluate("Missing == 1"));
            // A single = is not an operator and fails as a format error.
            Assert.Throws<FormatException>(() => eval.Evaluate("N = 3"));
            Assert.Throws<FormatException>(() => eval.Evaluate("(N > 1"));
        }
    }

    [Fact]
    public void ValuesConvertIntoTheParameterUnit()
    {
        // 2.5 mm in metres is 2.5 × 0.001 = 0.0025, compared to 12 decimal places.
        Assert.Equal(0.0025, (double)Evaluater.ConvertReal("2.5 [mm]", "m"), 12);
        Assert.Equal(2500.0, (double)Evaluater.ConvertReal("2.5 km", "m"), 9);
        Assert.Equal(7.0, (double)Evaluater.ConvertReal("7", "kV"));
        // Both parts of the pair are scaled: 1.5 kV is 1500 V and -2 kV is -2000 V.
        var c = (Tuple<double, double>)Evaluater.ConvertComplex("(1.5, -2) [kV]", "V");
        Assert.Equal(Tuple.Create(1500.0, -2000.0), c);
    }
}
