using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenleRix.Auditorium.CalculadorAuditorio;

namespace ZenleRix.Tests
{
    public class CalculatorTests
    {
        [Fact]
        public void RowOfTwoSeatModelsIsFilledWithWholeSeats()
        {
            CalculadoraAuditorio objCalc = new CalculadoraAuditorio(10.0, CalculadoraAuditorio.TipoOrdenacao.MAIORES_CENTRO,
                new List<ModeloAssento> { new ModeloAssento(0.7), new ModeloAssento(0.5) });

            objCalc.calcular();

            Assert.Equal(objCalc.Quantidades[0] * 0.7 + objCalc.Quantidades[1] * 0.5, objCalc.EspacoOcupado, 6);
            Assert.True(objCalc.EspacoOcupado <= 10.0 + 1e-9);
            Assert.Equal(10.0, objCalc.EspacoOcupado, 6);
            Assert.Equal(objCalc.Quantidades.Sum(), objCalc.numAssentos());
        }
    }
}
