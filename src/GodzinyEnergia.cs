/*
 * Pairs an hour of the day with the energy summed for it.
 */
namespace InwerterApp
{
    public class GodzinyEnergia
    {
        public int Godzina { get; set; }
        public decimal Energia { get; set; }
    }
    }
