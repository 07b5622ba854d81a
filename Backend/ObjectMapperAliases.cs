// The module names the modules depend on for the object mapper.
global using AutoMapperModule = Priravio.ObjectMapper.ObjectMapperModule;
