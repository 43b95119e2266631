// The channels name the formulae's sensor families as TCS.TC and RTDS.RTD.
global using TCS = SelreFen.Formulae.Temperature.TCS;
global using RTDS = SelreFen.Formulae.Temperature.RTDS;
