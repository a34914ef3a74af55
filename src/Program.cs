/*
 * Finds the last hour the energy service holds for this source, then walks day by day up to today.
 * For each day it fetches the inverter's archive, parses it into hourly sums with Parser, builds
 * the upload JSON and posts it. Only the first day keeps the stored hour as a cut-off, and each
 * later day starts from midnight.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Timers;
using Newtonsoft.Json;

namespace InwerterApp
{
    class Program
    {
        /// <summary>
        /// Shared by GetAnswerAsync.
        /// </summary>
        private static HttpClient client = new HttpClient();
        /// <summary>
        /// Sent as the Token header on both service calls; an unset variable leaves the fixed
        /// fallback string.
        /// </summary>
        static string _apiToken = Environment.GetEnvironmentVariable("ENERGY_API_TOKEN") ?? "YOUR_API_TOKEN";
        static string sourceGuid = Environment.GetEnvironmentVariable("SOURCE_ENERGY_GUID") ?? "YOUR_SOURCE_ENERGY_GUID";

        static void Main(string[] args)
            {
            DateTime lastDateWithProduction = GetLastProductionDate();
            // The do-while runs at least once, even when the stored date is later than today.
            do
            {
                Console.WriteLine(lastDateWithProduction);
                InsertInverterValues(lastDateWithProduction);
                // .Date resets the hour, so every day after the first passes hour 0 and uploads
                // each hour above 0.
                lastDateWithProduction = lastDateWithProduction.Date.AddDays(1);
            }
            while (lastDateWithProduction.Date <= DateTime.Today);
        }

        /// <summary>
        /// A body of "0" yields 1 July 2020 at midnight. Otherwise the first 8 characters are
        /// yyyymmdd, and the hour spans from index 8 up to the last two characters. For example,
        /// "202007011400" gives 2020-07-01 hour 14, while a 10-character body gives an empty hour
        /// that fails to convert.
        /// </summary>
        private static DateTime GetLastProductionDate()
            {
           
                string _baseRestUrl = Environment.GetEnvironmentVariable("ENERGY_API_URL") ?? "https://energy-api.example/api/";
                string _methodRestUrl = "GenerationProduction/GetLastProductionDate";
    
    
            _methodRestUrl += "?sourceEnergyGuid=";
            _methodRestUrl += sourceGuid;

                var client = new RestClient();
                client.BaseUrl = new Uri(_baseRestUrl + _methodRestUrl);
                var request = new RestRequest("", Method.GET);
                request.RequestFormat = DataFormat.Json;
                request.AddHeader("Token", _apiToken);
                IRestResponse response = client.Execute(request);

                string body = response.Content;
                int year;
                int month;
                int day;
                int hour;
                DateTime dataOut = new DateTime(2020, 7, 1,00,00,00);
                if (body.Equals("0") ==false )
                {
                    year = Convert.ToInt32(body.Substring(0,4));
                    month = Convert.ToInt32(body.Substring(4,2));
                    day = Convert.ToInt32(body.Substring(6,2));
                    hour = Convert.ToInt32(body.Substring(8, body.Length-10));

                   dataOut = new DateTime(year,month, day, hour, 0, 0);
                }

            return dataOut;
        }
        /// <summary>
        /// Returns the status code text, which InsertInverterValues discards.
        /// </summary>
        static string SetEnergy(string parJson)
            {

                string _baseRestUrl = Environment.GetEnvironmentVariable("ENERGY_API_URL") ?? "https://energy-api.example/api/";
                string _methodRestUrl = "GenerationProduction/Add";

                var client = new RestClient();
                client.BaseUrl = new Uri(_baseRestUrl + _methodRestUrl);
                var request = new RestRequest("", Method.POST);
                request.RequestFormat = DataFormat.Json;
                request.AddHeader("Token", _apiToken);
                request.AddJsonBody(parJson);
                IRestResponse response = client.Execute(request);
                // A failed upload stops the run, so no later day is stored past it and the next run
                // starts again from the last hour the service holds.
                if (!response.IsSuccessful)
                {
                    throw new Exception(_methodRestUrl + " failed: " + response.StatusCode + " " + response.ErrorMessage);
                }

            return response.StatusCode.ToString();

            }
        /// <summary>
        /// Asks for one day by setting start and end to the same unpadded d.m.yyyy date, e.g.
        /// 1.7.2020. A failed fetch posts nothing, and the loop moves on to the next day.
        /// </summary>
        static void InsertInverterValues(DateTime dt)
        {
             
            int year = dt.Year;
            int month = dt.Month;
            int day = dt.Day;
            int hour = dt.Hour;

            string _baseRestUrl = Environment.GetEnvironmentVariable("INVERTER_URL") ?? "http://192.168.1.180/solar_api/v1/";
            string _methodRestUrl = "GetArchiveData.cgi";
    
    
            _methodRestUrl += "?Scope=System";
            _methodRestUrl += "&StartDate=";
            _methodRestUrl += day.ToString() + "." + month.ToString() + "." + year.ToString();
            _methodRestUrl += "&EndDate=";
            _methodRestUrl += day.ToString() + "." + month.ToString() + "." + year.ToString();
            _methodRestUrl += "&Channel=EnergyReal_WAC_Sum_Produced";
            var client = new RestClient();
            client.BaseUrl = new Uri(_baseRestUrl + _methodRestUrl);
            var request = new RestRequest("", Method.GET);
            request.RequestFormat = DataFormat.Json;

            IRestResponse response = client.Execute(request);
            if (response.IsSuccessful)
            {
                
                Parser parser = new Parser();
                // Parsing starts from hour 0; the hour taken from dt is applied later, as
                // prepareJson's cut-off.
                List<GodzinyEnergia> list = parser.ParseEnergy(response.Content, year, month, day, 0);

                SetEnergy(parJson: prepareJson(year, month, day, hour, list));
            }
        }

        /// <summary>
        /// Returns null when the status is not a success.
        /// </summary>
        static async Task<string> GetAnswerAsync(string path)
        {
            string body = null;
            HttpResponseMessage response = await client.GetAsync(path);
            if (response.IsSuccessStatusCode)
            {
                body = await response.Content.ReadAsStringAsync();

            }
            return body;
        }
        /// <summary>
        /// Packs the date as yyyymmdd, so 2020, 7, 1 gives 20200701, and keeps only entries whose
        /// hour is above startHour. Production is truncated toward zero, e.g. 12.7 becomes 12.
        /// </summary>
        static string prepareJson(int year, int month, int day, int startHour, List<GodzinyEnergia> energyList )
        {
            GenerationClass generationClass = new GenerationClass();
            generationClass.SourceEnergyGuid = sourceGuid;
            int data = (year) * 10000 + month* 100 + day;
            DateTime dataCurr = new DateTime(year, month, day);
            
            generationClass.Items = new List<GenerationItem>();


            for (int i = 0; i < energyList.Count; i++)
            {
                var godzinyEnergia = energyList[i];
                if (godzinyEnergia.Godzina > startHour)
                {
                    // On today's date, the entry for the current hour and every entry after it are
                    // left out by the break.
                    if (DateTime.Now.Date.Equals(dataCurr))
                    {
                        if (DateTime.Now.Hour.Equals(godzinyEnergia.Godzina))
                        {
                            break;
                        }
                    }
                    GenerationItem generationItem = new GenerationItem()
                    {
                        Day = data,
                        Hour = godzinyEnergia.Godzina,
                        Production = Decimal.ToInt32(godzinyEnergia.Energia)
                    };
                    generationClass.Items.Add(generationItem);
                }
            }


            return JsonConvert.SerializeObject(generationClass);

        }
    }
}
